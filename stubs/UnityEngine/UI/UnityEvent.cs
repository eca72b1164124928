// Stand-in for UnityEngine.Events' UnityEvent and UnityAction: the calls wired in the scene, then the listeners added in code, called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> listeners;
        // Wired in the scene: a method without arguments on a scene object; clones keep them.
        [SerializeField] private List<Object> m_Targets = new List<Object>();
        [SerializeField] private List<string> m_Methods = new List<string>();

        internal void AddPersistentListener(Object target, string method)
        {
            m_Targets.Add(target);
            m_Methods.Add(method);
        }

        public void AddListener(UnityAction call)
        {
            (listeners ??= new List<UnityAction>()).Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners?.Remove(call);
        }

        public void Invoke()
        {
            for (int i = 0; m_Targets != null && i < m_Targets.Count; i++)
            {
                m_Targets[i].GetType().GetMethod(m_Methods[i], Type.EmptyTypes).Invoke(m_Targets[i], null);
            }
            if (listeners == null)
            {
                return;
            }
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}
