// Stand-in for UnityEngine's JsonUtility: JSON of an object's serialized fields, with Unity's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, options))
            {
                WriteObject(writer, obj, obj.GetType(), 0);
            }
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (IsUnityObject(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            if (string.IsNullOrWhiteSpace(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return ReadObject(Parse(json), null, type, 0);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (!string.IsNullOrWhiteSpace(json))
            {
                Overwrite(Parse(json), objectToOverwrite);
            }
        }

        // FromJsonOverwrite from JSON already parsed (the scene stand-in keeps each data file parsed).
        internal static void Overwrite(JsonElement json, object objectToOverwrite) =>
            ReadObject(json, objectToOverwrite, objectToOverwrite.GetType(), 0);

        // Unity's field rule: public or [SerializeField]; not static, const, readonly or [NonSerialized].
        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        internal static JsonElement Parse(string json)
        {
            try
            {
                using var doc = JsonDocument.Parse(json);
                return doc.RootElement.Clone();
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            // The engine's own base classes (Object, Component, MonoBehaviour ...) add no fields.
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject))
                {
                    chain.Insert(0, t);
                }
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(Instance))
                {
                    if (IsSerializedField(f) && IsSupported(f.FieldType, true))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool IsUnityObject(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                if (t.FullName == "UnityEngine.Object")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);

        private static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        private static bool IsSupported(Type t, bool allowCollection)
        {
            if (IsPlain(t) || IsUnityObject(t))
            {
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            }
            Type element = ElementType(t);
            if (element != null)
            {
                return allowCollection && IsSupported(element, false);
            }
            if (t.IsArray || t.IsAbstract || t.IsInterface || t.IsPointer || t.ContainsGenericParameters
                || (t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object NewInstance(Type t)
        {
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        private static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
            {
                obj ??= NewInstance(type);
                foreach (FieldInfo f in Fields(type))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                w.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                w.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                double d = Convert.ToDouble(value);
                if (double.IsFinite(d))
                {
                    if (type == typeof(float))
                    {
                        w.WriteNumberValue((float)value);
                    }
                    else
                    {
                        w.WriteNumberValue(d);
                    }
                }
                else
                {
                    w.WriteStringValue(d.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            else if (type == typeof(ulong))
            {
                w.WriteNumberValue((ulong)value);
            }
            else if (type.IsPrimitive || type.IsEnum)
            {
                w.WriteNumberValue(type == typeof(char) ? (char)value : Convert.ToInt64(value));
            }
            else if (IsUnityObject(type))
            {
                MethodInfo id = value?.GetType().GetMethod("GetInstanceID", Type.EmptyTypes);
                w.WriteStartObject();
                w.WriteNumber("instanceID", id != null ? (int)id.Invoke(value, null) : 0);
                w.WriteEndObject();
            }
            else if (ElementType(type) is Type element)
            {
                w.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteValue(w, item, element, depth);
                    }
                }
                w.WriteEndArray();
            }
            else
            {
                WriteObject(w, value, type, depth);
            }
        }

        private static object ReadObject(JsonElement e, object target, Type type, int depth)
        {
            target ??= NewInstance(type);
            if (e.ValueKind != JsonValueKind.Object || depth > MaxDepth)
            {
                return target;
            }
            foreach (FieldInfo f in Fields(type))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v) && !IsUnityObject(f.FieldType))
                {
                    object current = f.GetValue(target);
                    if (TryRead(v, f.FieldType, current, depth + 1, out object value))
                    {
                        f.SetValue(target, value);
                    }
                }
            }
            return target;
        }

        private static bool TryRead(JsonElement e, Type type, object current, int depth, out object value)
        {
            value = null;
            switch (e.ValueKind)
            {
                case JsonValueKind.String when type == typeof(string):
                    value = e.GetString();
                    return true;
                case JsonValueKind.String when type == typeof(float) || type == typeof(double):
                    if (!double.TryParse(e.GetString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double s))
                    {
                        return false;
                    }
                    value = Convert.ChangeType(s, type);
                    return true;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    if (type != typeof(bool))
                    {
                        return false;
                    }
                    value = e.GetBoolean();
                    return true;
                case JsonValueKind.Number when type.IsPrimitive || type.IsEnum:
                    value = ReadNumber(e, type);
                    return value != null;
                case JsonValueKind.Array when ElementType(type) is Type element:
                    var items = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        items.Add(TryRead(item, element, null, depth, out object v) ? v : Default(element));
                    }
                    if (type.IsArray)
                    {
                        Array array = Array.CreateInstance(element, items.Count);
                        for (int i = 0; i < items.Count; i++)
                        {
                            array.SetValue(items[i], i);
                        }
                        value = array;
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(type);
                        foreach (object item in items)
                        {
                            list.Add(item);
                        }
                        value = list;
                    }
                    return true;
                case JsonValueKind.Object when !IsPlain(type) && ElementType(type) == null:
                    value = ReadObject(e, current, type, depth);
                    return true;
                default:
                    return false;
            }
        }

        private static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : t == typeof(string) ? "" : null;

        private static object ReadNumber(JsonElement e, Type type)
        {
            if (type == typeof(float))
            {
                return e.GetSingle();
            }
            if (type == typeof(double))
            {
                return e.GetDouble();
            }
            if (type == typeof(bool))
            {
                return null;
            }
            if (type == typeof(ulong))
            {
                return e.TryGetUInt64(out ulong u) ? u : (ulong)e.GetDouble();
            }
            long n = e.TryGetInt64(out long l) ? l : (long)e.GetDouble();
            if (type.IsEnum)
            {
                return Enum.ToObject(type, n);
            }
            return type == typeof(char) ? (char)n : Convert.ChangeType(n, type);
        }
    }
}
