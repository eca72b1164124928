// Stand-in for Unity's scenes, prefabs and config assets: data/<Type>.json values (and a component's m_Enabled, a scene object's m_IsActive) and placeholder objects for unset fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class SceneStandIn
    {
        private const int MaxDepth = 8;
        private const int MaxNesting = 7;
        private static readonly Assembly s_Engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, string> s_Json = new Dictionary<Type, string>();
        private static readonly Dictionary<Type, ScriptableObject> s_Configs = new Dictionary<Type, ScriptableObject>();
        private static string s_DataDir;
        private static int s_Depth;

        internal static void Prepare(Object target)
        {
            Overwrite(target);
            s_Depth++;
            try
            {
                Fill(target, 0);
            }
            finally
            {
                s_Depth--;
            }
        }

        internal static int Suspend()
        {
            int depth = s_Depth;
            s_Depth = 0;
            return depth;
        }

        internal static void Resume(int depth) => s_Depth = depth;

        internal static ScriptableObject Config(Type t)
        {
            if (!s_Configs.TryGetValue(t, out ScriptableObject config))
            {
                s_Configs[t] = config = ScriptableObject.CreateInstance(t);
                config.name = t.Name;
                int depth = Suspend();
                Prepare(config);
                Resume(depth);
            }
            return config;
        }

        internal static GameObject Placeholder(string name) =>
            new GameObject(name, typeof(RectTransform)) { m_Placeholder = true };

        internal static void Reset()
        {
            foreach (ScriptableObject config in s_Configs.Values)
            {
                config.m_Destroyed = true;
            }
            s_Configs.Clear();
            s_Json.Clear();
            s_Depth = 0;
        }

        // data/<Type>.json of each of the target's own types, base first, as a prefab and its variants would give them.
        private static void Overwrite(Object target)
        {
            var types = new List<Type>();
            for (Type t = target.GetType(); t != null && t.Assembly != s_Engine; t = t.BaseType)
            {
                types.Insert(0, t);
            }
            foreach (Type t in types)
            {
                if (!s_Json.TryGetValue(t, out string json))
                {
                    string path = Path.Combine(DataDir() ?? "", t.Name + ".json");
                    s_Json[t] = json = DataDir() != null && File.Exists(path) ? File.ReadAllText(path) : null;
                }
                if (json == null)
                {
                    continue;
                }
                try
                {
                    JsonUtility.FromJsonOverwrite(json, target);
                    using JsonDocument doc = JsonDocument.Parse(json);
                    Apply(target, doc.RootElement);
                    // A scene object that starts hidden (a window, a popup) is inactive until shown.
                    if (target is Component c && c.m_GameObject.m_Placeholder && doc.RootElement.TryGetProperty("m_IsActive", out JsonElement active))
                    {
                        c.m_GameObject.m_ActiveSelf = active.GetBoolean();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // A reference that data gives as an object, or a list of them, stands for a scene object under the target:
        // a placeholder of the field's type with those values written over it before its Awake.
        private static void Apply(Object target, JsonElement root)
        {
            if (target is Behaviour b && root.TryGetProperty("m_Enabled", out JsonElement on))
            {
                b.m_Enabled = on.GetBoolean();
            }
            // The scene object's children, as many as data says.
            if (target is Component owner && root.TryGetProperty("m_Children", out JsonElement children))
            {
                for (int i = owner.transform.childCount; i < children.GetInt32(); i++)
                {
                    Placeholder(owner.name + " " + i).m_Transform.SetParent(owner.transform, false);
                }
            }
            foreach (FieldInfo f in Serialized(target.GetType()))
            {
                if (!root.TryGetProperty(f.Name, out JsonElement v))
                {
                    continue;
                }
                Type t = f.FieldType;
                Type e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
                if (e != null && typeof(Object).IsAssignableFrom(e) && v.ValueKind == JsonValueKind.Array)
                {
                    IList items = t.IsArray ? Array.CreateInstance(e, v.GetArrayLength()) : (IList)Activator.CreateInstance(t);
                    int i = 0;
                    foreach (JsonElement item in v.EnumerateArray())
                    {
                        Object o = item.ValueKind == JsonValueKind.Object ? SceneObject(e, f.Name, item, target) : null;
                        if (t.IsArray)
                        {
                            items[i++] = o;
                        }
                        else
                        {
                            items.Add(o);
                        }
                    }
                    f.SetValue(target, items);
                }
                else if (typeof(Object).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.Object && !v.TryGetProperty("instanceID", out _))
                {
                    f.SetValue(target, SceneObject(t, f.Name, v, target));
                }
            }
        }

        private static Object SceneObject(Type t, string name, JsonElement v, Object owner)
        {
            if (t.IsAbstract)
            {
                return null;
            }
            if (!(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
            {
                var blank = (Object)Activator.CreateInstance(t, true);
                blank.name = name;
                return blank;
            }
            GameObject g = Placeholder(name);
            g.m_ActiveSelf = false;
            if (owner is Component c)
            {
                g.m_Transform.SetParent(c.transform, false);
            }
            Object o = t == typeof(GameObject) ? g : typeof(Transform).IsAssignableFrom(t) ? g.m_Transform : g.AddComponent(t);
            if (o is Component component && o is not Transform)
            {
                JsonUtility.FromJsonOverwrite(v.GetRawText(), component);
                Apply(component, v);
                Fill(component, 0);
            }
            g.SetActive(!v.TryGetProperty("m_IsActive", out JsonElement active) || active.GetBoolean());
            return o;
        }

        private static string DataDir()
        {
            if (s_DataDir == null)
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "data");
                for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); !Directory.Exists(dir) && d != null; d = d.Parent)
                {
                    dir = Path.Combine(d.FullName, "data");
                }
                s_DataDir = Directory.Exists(dir) ? dir : "";
            }
            return s_DataDir.Length > 0 ? s_DataDir : null;
        }

        private static FieldInfo[] Serialized(Type type)
        {
            if (!s_Serialized.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (JsonUtility.IsSerializedField(f))
                        {
                            list.Add(f);
                        }
                    }
                }
                s_Serialized[type] = fields = list.ToArray();
            }
            return fields;
        }

        // Each serialized field still null gets what Unity or the scene would give it.
        private static void Fill(object target, int nesting)
        {
            foreach (FieldInfo f in Serialized(target.GetType()))
            {
                object v = f.GetValue(target);
                if (v == null)
                {
                    v = Make(f.FieldType, f.Name, nesting);
                    if (v != null)
                    {
                        f.SetValue(target, v);
                    }
                }
                else if (nesting < MaxNesting && v is not Object && v is not string && !v.GetType().IsValueType)
                {
                    if (v is IList list)
                    {
                        foreach (object item in list)
                        {
                            if (item != null && IsPlainClass(item.GetType()))
                            {
                                Fill(item, nesting + 1);
                            }
                        }
                    }
                    else if (IsPlainClass(v.GetType()))
                    {
                        Fill(v, nesting + 1);
                    }
                }
            }
        }

        private static bool IsPlainClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
            t.IsDefined(typeof(SerializableAttribute), false);

        private static object Make(Type t, string name, int nesting)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(t);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return t.IsAbstract ? null : MakeObject(t, name);
            }
            if (nesting < MaxNesting && IsPlainClass(t))
            {
                object o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                Fill(o, nesting + 1);
                return o;
            }
            return null;
        }

        // The scene's object of that type, active or not.
        internal static Object Live(Type t)
        {
            foreach (GameObject g in Engine.s_Objects)
            {
                foreach (Component c in g.m_Components)
                {
                    if (!g.m_Destroyed && t.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        private static Object MakeObject(Type t, string name)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                return Config(t);
            }
            if (t.Assembly != s_Engine && typeof(MonoBehaviour).IsAssignableFrom(t) && Live(t) is Object live)
            {
                return live;
            }
            if (s_Depth > MaxDepth)
            {
                return null;
            }
            if (t == typeof(GameObject))
            {
                return Placeholder(name);
            }
            if (typeof(Transform).IsAssignableFrom(t))
            {
                return Placeholder(name).m_Transform;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                return Placeholder(name).AddComponent(t);
            }
            var blank = (Object)Activator.CreateInstance(t, true);
            blank.name = name;
            return blank;
        }
    }
}
