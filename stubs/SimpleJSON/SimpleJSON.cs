// Stand-in for the SimpleJSON library (JSON.Parse and the JSONNode tree), written over
// System.Text.Json: the text is parsed with JsonDocument and turned into JSONNode objects.
// Only what the game and the other stand-ins use: string and int indexers, Value, As* reads,
// Count, Children, AsArray, implicit string conversions and ToString.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// A JSON number keeps its text exactly as written (see JSONNumber.Value), where SimpleJSON
    /// keeps a double: 1.50 reads "1.50" here and "1.5" there.
    /// </summary>
    public static class JSON
    {
        /// <summary>Parses a JSON text; an empty or malformed text gives null.</summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                {
                    return JSONNode.FromElement(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            get { return new JSONMissing(); }
            // Writes through a missing key or index are dropped, so node["a"]["b"] = x on an
            // absent "a" changes nothing; SimpleJSON's lazy placeholder would add "a" to its
            // parent as an object.
            set { }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONMissing(); }
            set { }
        }

        public virtual string Value
        {
            get { return string.Empty; }
            set { }
        }

        public virtual int Count { get { return 0; } }

        public virtual bool IsNull { get { return false; } }

        public virtual IEnumerable<JSONNode> Children { get { yield break; } }

        public virtual int AsInt
        {
            get
            {
                double d = AsDouble;
                return (int)d;
            }
        }

        public virtual double AsDouble
        {
            get
            {
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d;
                return 0.0;
            }
        }

        public virtual bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b))
                    return b;
                return !string.IsNullOrEmpty(Value) && Value != "0";
            }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        public virtual JSONObject AsObject { get { return this as JSONObject; } }

        public virtual void Add(string key, JSONNode item) { }

        public void Add(JSONNode item)
        {
            Add(null, item);
        }

        public override string ToString()
        {
            return ToString(JSONTextMode.Compact);
        }

        public string ToString(JSONTextMode mode)
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb, mode, 0);
            return sb.ToString();
        }

        internal abstract void WriteTo(StringBuilder sb, JSONTextMode mode, int indent);

        internal static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj.Add(p.Name, FromElement(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                        arr.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String:
                    return new JSONString(e.GetString());
                case JsonValueKind.Number:
                    return new JSONNumber(e.GetRawText());
                case JsonValueKind.True:
                    return new JSONBool(true);
                case JsonValueKind.False:
                    return new JSONBool(false);
                default:
                    return new JSONNull();
            }
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append(JsonSerializer.Serialize(s ?? string.Empty, StringOptions));
        }

        static readonly JsonSerializerOptions StringOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static void NewLine(StringBuilder sb, JSONTextMode mode, int indent)
        {
            if (mode != JSONTextMode.Indent)
                return;
            sb.Append('\n');
            sb.Append(' ', indent * 2);
        }

        public static implicit operator string(JSONNode node)
        {
            if (ReferenceEquals(node, null) || node.IsNull)
                return null;
            return node.Value;
        }

        public static implicit operator JSONNode(string s)
        {
            if (s == null)
                return new JSONNull();
            return new JSONString(s);
        }

        // A missing key or a JSON null compares equal to null; a string compares with Value.
        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsNull;
            JSONNode bn = b as JSONNode;
            bool bNull = ReferenceEquals(b, null) || (!ReferenceEquals(bn, null) && bn.IsNull);
            if (aNull || bNull)
                return aNull && bNull;
            // Comparing with a string compares the text of Value, so node == "abc" is true for a
            // JSONString holding abc, and a number read from 5 equals "5"; SimpleJSON compares
            // references here and gives false.
            string bs = b as string;
            if (bs != null)
                return a.Value == bs;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= list.Count)
                    return new JSONMissing();
                return list[index];
            }
            set
            {
                if (index < 0 || index >= list.Count)
                    list.Add(value ?? new JSONNull());
                else
                    list[index] = value ?? new JSONNull();
            }
        }

        public override JSONNode this[string key]
        {
            get { return new JSONMissing(); }
            set { list.Add(value ?? new JSONNull()); }
        }

        public override int Count { get { return list.Count; } }

        public override IEnumerable<JSONNode> Children { get { return list; } }

        public override void Add(string key, JSONNode item)
        {
            list.Add(item ?? new JSONNull());
        }

        internal override void WriteTo(StringBuilder sb, JSONTextMode mode, int indent)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                NewLine(sb, mode, indent + 1);
                list[i].WriteTo(sb, mode, indent + 1);
            }
            if (list.Count > 0)
                NewLine(sb, mode, indent);
            sb.Append(']');
        }
    }

    public class JSONObject : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        int IndexOf(string key)
        {
            for (int i = 0; i < items.Count; i++)
                if (items[i].Key == key)
                    return i;
            return -1;
        }

        public override JSONNode this[string key]
        {
            get
            {
                int i = IndexOf(key);
                if (i < 0)
                    return new JSONMissing();
                return items[i].Value;
            }
            set
            {
                Add(key, value);
            }
        }

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= items.Count)
                    return new JSONMissing();
                return items[index].Value;
            }
            set
            {
                if (index >= 0 && index < items.Count)
                    items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value ?? new JSONNull());
            }
        }

        public override int Count { get { return items.Count; } }

        public IEnumerable<string> Keys
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> kv in items)
                    yield return kv.Key;
            }
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> kv in items)
                    yield return kv.Value;
            }
        }

        public override void Add(string key, JSONNode item)
        {
            // A null key, as from Add(item), becomes the current count as text, e.g. "2" on an
            // object of two items, so it replaces an item already keyed "2"; SimpleJSON uses a new
            // Guid as the key instead.
            if (key == null)
                key = items.Count.ToString(CultureInfo.InvariantCulture);
            int i = IndexOf(key);
            KeyValuePair<string, JSONNode> kv = new KeyValuePair<string, JSONNode>(key, item ?? new JSONNull());
            if (i < 0)
                items.Add(kv);
            else
                items[i] = kv;
        }

        internal override void WriteTo(StringBuilder sb, JSONTextMode mode, int indent)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                NewLine(sb, mode, indent + 1);
                WriteString(sb, items[i].Key);
                sb.Append(mode == JSONTextMode.Indent ? ": " : ":");
                items[i].Value.WriteTo(sb, mode, indent + 1);
            }
            if (items.Count > 0)
                NewLine(sb, mode, indent);
            sb.Append('}');
        }
    }

    public class JSONString : JSONNode
    {
        string data;

        public JSONString(string value)
        {
            data = value ?? string.Empty;
        }

        public override string Value
        {
            get { return data; }
            set { data = value ?? string.Empty; }
        }

        internal override void WriteTo(StringBuilder sb, JSONTextMode mode, int indent)
        {
            WriteString(sb, data);
        }
    }

    public class JSONNumber : JSONNode
    {
        string raw;

        public JSONNumber(string rawText)
        {
            raw = rawText;
        }

        public override string Value
        {
            // Gives the number exactly as written in the source, so 1e3 reads "1e3", and ToString
            // writes it back the same way; SimpleJSON would give "1000".
            get { return raw; }
            set { raw = value; }
        }

        internal override void WriteTo(StringBuilder sb, JSONTextMode mode, int indent)
        {
            sb.Append(raw);
        }
    }

    public class JSONBool : JSONNode
    {
        bool data;

        public JSONBool(bool value)
        {
            data = value;
        }

        public override string Value
        {
            get { return data ? "true" : "false"; }
            set { bool.TryParse(value, out data); }
        }

        public override bool AsBool { get { return data; } }

        internal override void WriteTo(StringBuilder sb, JSONTextMode mode, int indent)
        {
            sb.Append(Value);
        }
    }

    public class JSONNull : JSONNode
    {
        public override bool IsNull { get { return true; } }

        public override string Value
        {
            get { return "null"; }
            set { }
        }

        public override bool AsBool { get { return false; } }

        internal override void WriteTo(StringBuilder sb, JSONTextMode mode, int indent)
        {
            sb.Append("null");
        }
    }

    /// <summary>What an indexer gives for a key or index that is not there: reads as null.</summary>
    internal class JSONMissing : JSONNull
    {
        public override string Value
        {
            get { return string.Empty; }
            set { }
        }
    }
}
