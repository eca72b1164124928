// Stand-in for UnityEngine's MonoBehaviour: the lifecycle state the frame loop keeps, coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal Engine.Messages m_Messages;
        internal bool m_Awoken;
        internal bool m_OnEnabled;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) =>
            Engine.StartCoroutine(this, Engine.Method(GetType(), methodName)?.Invoke(this, null) as IEnumerator, methodName);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.m_Root == routine);

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.m_Name == methodName);

        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Schedule(this, methodName, time, repeatRate);

        public void CancelInvoke() => Engine.Cancel(this, null);

        public void CancelInvoke(string methodName) => Engine.Cancel(this, methodName);

        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
    }
}
