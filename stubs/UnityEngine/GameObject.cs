// Stand-in for UnityEngine's GameObject: active state, layer, tag, its components and the messages sent to them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Placeholder;
        internal bool m_KeepOnLoad;
        public int layer;
        /// <summary>
        /// Any string can be set as the tag in this stub, while Unity throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            SetTransform(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            Engine.s_Objects.Add(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t is not null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy)
            {
                Engine.ActiveChanged(this);
            }
        }

        internal void SetTransform(Transform t)
        {
            Transform old = m_Transform;
            t.m_GameObject = this;
            m_Transform = t;
            if (old is null)
            {
                m_Components.Insert(0, t);
                return;
            }
            t.m_Parent = old.m_Parent;
            t.CopyFrom(old);
            old.m_Parent?.m_Children.Insert(old.m_Parent.m_Children.IndexOf(old), t);
            old.m_Parent?.m_Children.Remove(old);
            t.m_Children.AddRange(old.m_Children);
            foreach (Transform child in t.m_Children)
            {
                child.m_Parent = t;
            }
            m_Components[m_Components.IndexOf(old)] = t;
            old.m_Destroyed = true;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && m_Transform is not RectTransform)
                {
                    SetTransform(new RectTransform());
                }
                return m_Transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (Find(r.m_Type0) is null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.Added(c);
            return c;
        }

        private Component Find(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Component c = Find(type);
            // On a placeholder object that is not destroyed, a missing non-abstract component type
            // is added and returned in this stub, while Unity's GetComponent only returns null and
            // adds nothing.
            bool lazy = c is null && m_Placeholder && !m_Destroyed && !type.IsAbstract && typeof(Component).IsAssignableFrom(type);
            return lazy ? AddComponent(type) : c;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                Collect(m_Transform, includeInactive, found);
            }
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            found.AddRange(t.m_GameObject.GetComponents<T>());
            foreach (Transform child in t.m_Children)
            {
                if (includeInactive || child.m_GameObject.m_ActiveSelf)
                {
                    Collect(child, includeInactive, found);
                }
            }
        }

        /// <summary>
        /// This stub compares only whole names, so a name with '/' matches just an object that
        /// bears exactly that name, while Unity's GameObject.Find takes such a name as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.s_Objects)
            {
                if (!g.m_Destroyed && g.name == name && g.activeInHierarchy)
                {
                    return g;
                }
            }
            return null;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour b && !b.m_Destroyed)
                {
                    received |= Engine.Call(b, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            }
        }
    }
}
