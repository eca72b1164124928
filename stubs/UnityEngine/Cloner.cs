// Stand-in for Unity's Object.Instantiate: copies a hierarchy with its components' field values, references into it redirected.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool posed, Vector3 position, Quaternion rotation)
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src is null)
            {
                return original.CloneAsset();
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = Build(src, null, map, pairs);
            copy.name = src.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map, 0);
            }
            Transform t = copy.m_Transform;
            if (parent is not null)
            {
                t.SetParent(parent, false);
            }
            if (posed || parent is null)
            {
                t.position = posed ? position : src.m_Transform.position;
                t.rotation = posed ? rotation : src.m_Transform.rotation;
            }
            foreach ((Component _, Component to) in pairs)
            {
                if (to is MonoBehaviour b)
                {
                    Engine.Register(b);
                }
            }
            foreach ((Component _, Component to) in pairs)
            {
                if (to is MonoBehaviour b)
                {
                    Engine.Sync(b);
                }
            }
            return (Object)map[original];
        }

        private static GameObject Build(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.layer = src.layer;
            g.tag = src.tag;
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.m_Placeholder = src.m_Placeholder;
            map[src] = g;
            map[src.m_Transform] = g.m_Transform;
            g.m_Transform.CopyFrom(src.m_Transform);
            if (parent is not null)
            {
                g.m_Transform.m_Parent = parent;
                parent.m_Children.Add(g.m_Transform);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is not Transform)
                {
                    var d = (Component)Activator.CreateInstance(c.GetType(), true);
                    d.m_GameObject = g;
                    g.m_Components.Add(d);
                    map[c] = d;
                    pairs.Add((c, d));
                }
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                Build(child.m_GameObject, g.m_Transform, map, pairs);
            }
            return g;
        }

        // Every instance field below the engine's bookkeeping (Object, Component, MonoBehaviour), private and inherited.
        private static FieldInfo[] Fields(Type type)
        {
            if (!s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    if (t != typeof(MonoBehaviour))
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
                            {
                                list.Add(f);
                            }
                        }
                    }
                }
                s_Fields[type] = fields = list.ToArray();
            }
            return fields;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                // Every field that is not a delegate gets the original's value in this stub,
                // serialized or not, whereas Unity's Instantiate copies only serialized fields and
                // leaves the others at their initial values.
                bool deep = f.DeclaringType.Assembly == s_Engine || JsonUtility.IsSerializedField(f);
                f.SetValue(to, Copy(f.GetValue(from), map, deep, depth));
            }
        }

        // Unity objects inside the copied hierarchy are redirected, lists and arrays are new, serialized plain classes are copied.
        private static object Copy(object v, Dictionary<object, object> map, bool deep, int depth)
        {
            if (v is null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            if (map.TryGetValue(v, out object mapped))
            {
                return mapped;
            }
            if (v is Object)
            {
                return v;
            }
            Type t = v.GetType();
            if (v is Array a)
            {
                Type element = t.GetElementType();
                if (element.IsValueType || typeof(Delegate).IsAssignableFrom(element))
                {
                    return map[v] = element.IsValueType ? a.Clone() : Array.CreateInstance(element, 0);
                }
                Array copy = Array.CreateInstance(element, a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(Copy(a.GetValue(i), map, deep, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                if (!typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]))
                {
                    foreach (object item in (IList)v)
                    {
                        list.Add(Copy(item, map, deep, depth + 1));
                    }
                }
                return list;
            }
            if (deep && depth < 10 && t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = copy;
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }
    }
}
