// Stand-in for UnityEngine's Animator: plays its controller's clips as data/Animator.json gives them (the entry clip when its object is shown, a clip a trigger, on unscaled time) and at a clip's end sends the clip's animation event to its object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        public class Clip
        {
            public string trigger = "";
            public float length;
            public string endEvent;
        }

        [SerializeField] private List<Clip> clips = new List<Clip>();
        private Clip m_Playing;
        private float m_Played;
        private bool m_Entered;
        private static readonly List<Animator> s_Live = new List<Animator>();

        public Animator() => s_Live.Add(this);

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.LateTick += Tick;
            EngineHooks.Reset += s_Live.Clear;
        }

        public void SetTrigger(string name) => Play(name);

        // Its object was hidden or shown: shown again, it starts over from the entry clip.
        internal void Enter() => m_Entered = false;

        private void Play(string trigger)
        {
            m_Entered = true;
            m_Playing = clips.Find(c => c.trigger == trigger);
            m_Played = 0f;
        }

        private static void Tick()
        {
            s_Live.RemoveAll(a => a.m_Destroyed);
            foreach (Animator a in s_Live.ToArray())
            {
                if (!a.isActiveAndEnabled)
                {
                    continue;
                }
                if (!a.m_Entered)
                {
                    a.Play("");
                }
                a.m_Played += Time.unscaledDeltaTime;
                if (a.m_Playing != null && a.m_Played >= a.m_Playing.length)
                {
                    string end = a.m_Playing.endEvent;
                    a.m_Playing = null;
                    a.gameObject.SendMessage(end, null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
