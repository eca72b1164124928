// Stand-in for SimpleJSON: JSON.Parse (through System.Text.Json) into a JSONNode tree with indexers, As* values and a writer.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return JSONNode.From(doc.RootElement);
            }
        }
    }

    // A leaf value (string, number, bool, null), or a missing entry when kind is Undefined.
    public class JSONNode
    {
        private static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        internal JsonValueKind kind;
        internal string text;

        /// <summary>
        /// A missing key gives a fresh empty node that does not compare equal to null, unlike
        /// SimpleJSON, whose missing-key node compares equal to null.
        /// </summary>
        public virtual JSONNode this[string key] => new JSONNode();

        public virtual JSONNode this[int index] => new JSONNode();

        public virtual int Count => 0;

        public virtual IEnumerable<JSONNode> Children => Enumerable.Empty<JSONNode>();

        public virtual string Value => text ?? "";

        public double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0d;

        public float AsFloat => (float)AsDouble;

        public int AsInt => (int)AsDouble;

        /// <summary>
        /// A node that is not an array gives an empty array in this stub, whereas SimpleJSON's
        /// AsArray gives null.
        /// </summary>
        public JSONArray AsArray => this as JSONArray ?? new JSONArray();

        public static implicit operator double(JSONNode n) => n == null ? 0d : n.AsDouble;

        public static implicit operator float(JSONNode n) => n == null ? 0f : n.AsFloat;

        public override string ToString()
        {
            switch (kind)
            {
                case JsonValueKind.String: return Quote(text);
                case JsonValueKind.Number:
                case JsonValueKind.True:
                case JsonValueKind.False: return text;
                default: return "null";
            }
        }

        internal static string Quote(string s) => JsonSerializer.Serialize(s, Plain);

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj.items.Add(new KeyValuePair<string, JSONNode>(p.Name, From(p.Value)));
                    }
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JSONArray();
                    foreach (JsonElement x in e.EnumerateArray())
                    {
                        arr.items.Add(From(x));
                    }
                    return arr;
                case JsonValueKind.String:
                    return new JSONNode { kind = e.ValueKind, text = e.GetString() };
                case JsonValueKind.Null:
                    return new JSONNode { kind = e.ValueKind };
                default:
                    return new JSONNode { kind = e.ValueKind, text = e.GetRawText() };
            }
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index] => index >= 0 && index < items.Count ? items[index] : new JSONNode();

        public override int Count => items.Count;

        public override IEnumerable<JSONNode> Children => items;

        public override string Value => "";

        public override string ToString() => "[" + string.Join(",", items) + "]";
    }

    public class JSONObject : JSONNode
    {
        internal readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        /// <summary>
        /// When a key repeats, this stub finds the first entry, whereas SimpleJSON's parser keeps
        /// the last value for that key.
        /// </summary>
        public override JSONNode this[string key] => items.FirstOrDefault(p => p.Key == key).Value ?? new JSONNode();

        public override JSONNode this[int index] => index >= 0 && index < items.Count ? items[index].Value : new JSONNode();

        public override int Count => items.Count;

        public override IEnumerable<JSONNode> Children => items.Select(p => p.Value);

        public override string Value => "";

        public override string ToString() => "{" + string.Join(",", items.Select(p => Quote(p.Key) + ":" + p.Value)) + "}";
    }
}
