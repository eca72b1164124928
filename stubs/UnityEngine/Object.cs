// Stand-in for UnityEngine's Object: names, Unity's null for destroyed objects, Instantiate, Destroy and the finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;
        private int m_Id = ++s_NextId;
        private string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_Dying;

        public string name
        {
            get => this is Component c && c.m_GameObject is not null ? c.m_GameObject.name : m_Name;
            set
            {
                if (this is Component c && c.m_GameObject is not null)
                {
                    c.m_GameObject.name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        public int GetInstanceID() => m_Id;

        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_Id = ++s_NextId;
            copy.name = name + "(Clone)";
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object =>
            (T)Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Cloner.Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj, float t = 0f) => Engine.Doom(obj, t);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = (target as GameObject)?.m_Transform ?? (target as Component)?.transform;
            while (t?.m_Parent is not null)
            {
                t = t.m_Parent;
            }
            if (t is not null)
            {
                t.m_GameObject.m_KeepOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);

        /// <summary>
        /// This stub searches only components, so asking for GameObject never finds one, while
        /// Unity's finders also return active GameObjects.
        /// </summary>
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (GameObject g in Engine.s_Objects)
            {
                if (!g.m_Destroyed && (includeInactive || g.activeInHierarchy))
                {
                    foreach (Component c in g.m_Components)
                    {
                        if (type.IsInstanceOfType(c))
                        {
                            return c;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// As in the single finder above, this stub never returns a GameObject here, unlike Unity.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject g in Engine.s_Objects)
            {
                if (!g.m_Destroyed && g.activeInHierarchy)
                {
                    foreach (Component c in g.m_Components)
                    {
                        if (c is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed, bNull = b is null || b.m_Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o is not null && !o.m_Destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other is null && m_Destroyed;

        public override int GetHashCode() => m_Id;

        public override string ToString() => m_Destroyed ? "null" : $"{name} ({GetType().FullName})";
    }
}
