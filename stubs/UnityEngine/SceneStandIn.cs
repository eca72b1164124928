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
        private static readonly Dictionary<Type, JsonElement?> s_Json = new Dictionary<Type, JsonElement?>();
        private static readonly Dictionary<Type, ScriptableObject> s_Configs = new Dictionary<Type, ScriptableObject>();
        private static string s_DataDir;
        private static int s_Depth;

        internal static void Prepare(Object target)
        {
            Overwrite(target);
            s_Depth++;
            try
            {
                Fill(target, 0, (target as Component)?.m_GameObject);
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
            for (Type t = target.GetType(); t != null && (t.Assembly != s_Engine || t == target.GetType()); t = t.BaseType)
            {
                types.Insert(0, t);
            }
            foreach (Type t in types)
            {
                try
                {
                    if (!s_Json.TryGetValue(t, out JsonElement? data))
                    {
                        string text = ReadData(t.Name);
                        s_Json[t] = data = text != null ? JsonUtility.Parse(text) : null;
                    }
                    if (data is not JsonElement json)
                    {
                        continue;
                    }
                    JsonUtility.Overwrite(json, target);
                    Apply(target, json);
                    // A scene object (a placeholder, or one the scene being loaded holds) that starts hidden (a window, a popup) is inactive until shown.
                    if (target is Component c && (c.m_GameObject.m_Placeholder || Engine.s_Loading) && json.TryGetProperty("m_IsActive", out JsonElement active))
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
        private static void Apply(Object target, JsonElement root) => Apply(target, root, target);

        // Also into [Serializable] classes and lists of them: their references belong to the owning scene object.
        private static void Apply(object target, JsonElement root, Object owner)
        {
            if (target is Behaviour b && root.TryGetProperty("m_Enabled", out JsonElement on))
            {
                b.m_Enabled = on.GetBoolean();
            }
            if (target is Component self && target == owner)
            {
                ObjectKeys(self.gameObject, root);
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
                        Object o = item.ValueKind == JsonValueKind.Object ? SceneObject(e, f.Name, item, owner) : null;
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
                    f.SetValue(target, SceneObject(t, f.Name, v, owner));
                }
                else if (e != null && IsPlainClass(e) && v.ValueKind == JsonValueKind.Array && f.GetValue(target) is IList plain)
                {
                    int i = 0;
                    foreach (JsonElement item in v.EnumerateArray())
                    {
                        if (i < plain.Count && plain[i] != null)
                        {
                            Apply(plain[i], item, owner);
                        }
                        i++;
                    }
                }
                else if (IsPlainClass(t) && v.ValueKind == JsonValueKind.Object && f.GetValue(target) is object inner)
                {
                    Apply(inner, v, owner);
                }
            }
        }

        private static GameObject s_Prefabs;

        // Keys of the object itself: m_Layer (a layer name), m_LocalPosition, m_Children (how many child objects).
        private static void ObjectKeys(GameObject g, JsonElement v)
        {
            if (v.TryGetProperty("m_Layer", out JsonElement layer))
            {
                g.layer = LayerMask.NameToLayer(layer.GetString());
            }
            if (v.TryGetProperty("m_LocalPosition", out JsonElement pos))
            {
                g.m_Transform.localPosition = JsonUtility.FromJson<Vector3>(pos.GetRawText());
            }
            if (v.TryGetProperty("m_Children", out JsonElement children))
            {
                // Unlike a Unity prefab, whose children are real saved objects, m_Children only
                // tops the child count up with bare placeholders named after the object and an
                // index: a value of 3 on an object with one child adds "name 1" and "name 2", and
                // extra children are never removed.
                for (int i = g.m_Transform.childCount; i < children.GetInt32(); i++)
                {
                    Placeholder(g.name + " " + i).m_Transform.SetParent(g.m_Transform, false);
                }
            }
        }

        private static Type FindType(string name, Type baseType)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = Array.Find(a.GetTypes(), x => x.Name == name && baseType.IsAssignableFrom(x));
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        // m_Type: the concrete type for an abstract field; m_Self: the owner's own object; m_Name: the object's name, one
        // object for every reference that gives it; m_Prefab: kept out of the scene (under an inactive root) while its copies
        // are live; m_Complete: no other components are added on demand; m_Components: the object's other components and their values.
        private static Object SceneObject(Type t, string name, JsonElement v, Object owner)
        {
            if (v.TryGetProperty("m_Type", out JsonElement concrete))
            {
                t = FindType(concrete.GetString(), t) ?? t;
            }
            if (owner is Component home && v.TryGetProperty("m_Self", out JsonElement self) && self.GetBoolean())
            {
                return home.gameObject.GetComponent(t) ?? home.gameObject.AddComponent(t);
            }
            if (t.IsAbstract)
            {
                return null;
            }
            bool named = v.TryGetProperty("m_Name", out JsonElement given);
            name = named ? given.GetString() : name;
            if (!(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
            {
                // An asset (a sprite, a clip) keeps its own name where data gives one.
                return Blank(t, name);
            }
            // Every reference that names a scene object reaches the one object.
            if (named && Named(name) is GameObject same)
            {
                return t == typeof(GameObject) ? same : typeof(Transform).IsAssignableFrom(t) ? same.m_Transform : same.GetComponent(t);
            }
            GameObject g = Placeholder(name);
            g.m_ActiveSelf = false;
            if (v.TryGetProperty("m_Prefab", out JsonElement prefab) && prefab.GetBoolean())
            {
                if (s_Prefabs == null)
                {
                    s_Prefabs = new GameObject("Prefabs") { m_ActiveSelf = false };
                    Object.DontDestroyOnLoad(s_Prefabs);
                }
                g.m_Transform.SetParent(s_Prefabs.m_Transform, false);
            }
            else if (owner is Component c)
            {
                g.m_Transform.SetParent(c.transform, false);
            }
            ObjectKeys(g, v);
            if (v.TryGetProperty("m_Complete", out JsonElement complete) && complete.GetBoolean())
            {
                g.m_Placeholder = false;
            }
            if (v.TryGetProperty("m_Components", out JsonElement components))
            {
                foreach (JsonProperty p in components.EnumerateObject())
                {
                    Component extra = g.AddComponent(FindType(p.Name, typeof(Component)));
                    JsonUtility.Overwrite(p.Value, extra);
                    Apply(extra, p.Value);
                }
            }
            Object o = t == typeof(GameObject) ? g : typeof(Transform).IsAssignableFrom(t) ? g.m_Transform : g.AddComponent(t);
            if (o is Component component && o is not Transform)
            {
                JsonUtility.Overwrite(v, component);
                Apply(component, v);
                Fill(component, 0, g);
                // A button's clicks wired to methods of the scene object that holds it: "m_OnClick": ["Hide"].
                if (component is UI.Button button && v.TryGetProperty("m_OnClick", out JsonElement calls))
                {
                    foreach (JsonElement call in calls.EnumerateArray())
                    {
                        button.onClick.AddPersistentListener(owner, call.GetString());
                    }
                }
            }
            g.SetActive(!v.TryGetProperty("m_IsActive", out JsonElement active) || active.GetBoolean());
            return o;
        }

        private static bool InPrefab(GameObject g)
        {
            for (Transform t = g?.m_Transform; t is not null; t = t.m_Parent)
            {
                if (ReferenceEquals(t.m_GameObject, s_Prefabs))
                {
                    return true;
                }
            }
            return false;
        }

        private static GameObject Named(string name) => Engine.s_Objects.Find(g => g.m_Placeholder && !g.m_Destroyed && g.name == name);

        internal static string ReadData(string name)
        {
            string path = Path.Combine(DataDir() ?? "", name + ".json");
            return DataDir() != null && File.Exists(path) ? File.ReadAllText(path) : null;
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

        // Each serialized field still null gets what Unity or the scene would give it; home is the object that holds the target.
        private static void Fill(object target, int nesting, GameObject home)
        {
            foreach (FieldInfo f in Serialized(target.GetType()))
            {
                object v = f.GetValue(target);
                if (v == null)
                {
                    v = Make(f.FieldType, f.Name, nesting, home);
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
                                Fill(item, nesting + 1, home);
                            }
                        }
                    }
                    else if (IsPlainClass(v.GetType()))
                    {
                        Fill(v, nesting + 1, home);
                    }
                }
            }
        }

        private static bool IsPlainClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
            t.IsDefined(typeof(SerializableAttribute), false);

        private static object Make(Type t, string name, int nesting, GameObject home)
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
            // Unity leaves an unassigned reference field null; here a non-abstract type gets an
            // object from MakeObject instead, so a null check on such a field finds an object, and
            // the field stays null only for an abstract type or when MakeObject returns null.
            if (typeof(Object).IsAssignableFrom(t))
            {
                return t.IsAbstract ? null : MakeObject(t, name, home);
            }
            if (nesting < MaxNesting && IsPlainClass(t))
            {
                object o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                Fill(o, nesting + 1, home);
                return o;
            }
            return null;
        }

        private static Object MakeObject(Type t, string name, GameObject home)
        {
            // Unlike Unity, where an unset ScriptableObject field stays null, every such field of
            // one type gets the same shared instance, created once by Config with its values from
            // data/<Type>.json and dropped by Reset.
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                return Config(t);
            }
            // An object of the game's is the scene's live one, except in a prefab, which points at nothing in the scene.
            bool prefab = InPrefab(home);
            // Unity never binds a serialized field to a scene object by its type; here
            // FindObjectOfType picks a live instance, so when there are several instances, which
            // one is given depends on that search.
            if (!prefab && t.Assembly != s_Engine && typeof(MonoBehaviour).IsAssignableFrom(t) && Object.FindObjectOfType(t, true) is Object live)
            {
                return live;
            }
            // Once s_Depth, counted by nested Prepare calls, exceeds MaxDepth (8), the field is
            // left null, as Unity leaves an unassigned reference.
            if (s_Depth > MaxDepth)
            {
                return null;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                // Unity would leave this null; here it is a fresh placeholder named after the
                // field with the asked component added, parented to home only when home lies in a
                // prefab.
                GameObject part = Placeholder(name);
                // A prefab's parts are its children, so each copy of it gets its own.
                if (prefab)
                {
                    part.m_Transform.SetParent(home.m_Transform, false);
                }
                return t == typeof(GameObject) ? part : typeof(Transform).IsAssignableFrom(t) ? part.m_Transform : part.AddComponent(t);
            }
            return Blank(t, name);
        }

        private static Object Blank(Type t, string name)
        {
            // A blank asset, where Unity would leave null or hold the real asset: it is made
            // through a constructor (non-public ones allowed) and named after the field, with
            // nothing loaded into it.
            var blank = (Object)Activator.CreateInstance(t, true);
            blank.name = name;
            return blank;
        }
    }
}
