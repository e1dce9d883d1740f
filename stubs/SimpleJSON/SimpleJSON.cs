// Stand-in for SimpleJSON (the small MIT JSON library used in Unity projects), written for this
// project: JSONNode, JSONClass (object), JSONArray, JSONData (a value) and JSON.Parse. A missing key
// reads as a node that equals null (Value "", AsFloat 0); entries added without a key are kept in
// order and written with their position as key. Pure C#, no engine dependency.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode : IEnumerable<JSONNode>
    {
        internal static readonly JSONNode Missing = new JSONNode();

        public virtual JSONNode this[string key] { get { return Missing; } set { } }
        public virtual JSONNode this[int index] { get { return Missing; } set { } }
        public virtual string Value { get { return ""; } set { } }
        public virtual IEnumerable<JSONNode> Children { get { yield break; } }
        public virtual void Add(string key, JSONNode item) { }
        public void Add(JSONNode item) { Add(null, item); }

        public float AsFloat { get { return (float)AsDouble; } }
        public double AsDouble
        {
            get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; }
        }
        public bool AsBool
        {
            // Text that is neither a bool nor a number counts as true unless it is empty or
            // "null", and a number is true unless it is zero, so "0" reads false here. SimpleJSON
            // reads any non-empty text other than "true" or "false" as true.
            get { bool b; double d; string v = Value; return bool.TryParse(v, out b) ? b : double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d != 0 : v != "" && v != "null"; }
        }
        public JSONClass AsObject { get { return this as JSONClass; } }

        /// <summary>A missing entry and JSON null read as null.</summary>
        internal bool IsNull { get { return ReferenceEquals(this, Missing) || this is JSONNull; } }

        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
        internal virtual void Write(StringBuilder sb) { sb.Append("null"); }

        public IEnumerator<JSONNode> GetEnumerator() { return Children.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
        public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) || d.IsNull ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool an = ReferenceEquals(a, null) || a.IsNull, bn = b == null || (b is JSONNode && ((JSONNode)b).IsNull);
            // A JSONData compared with a string or another JSONData is equal when their Value
            // texts match, through Equals. SimpleJSON's operator compares references, apart from a
            // missing entry compared against null.
            return an || bn ? an && bn : a.Equals(b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            if (this is JSONData && (obj is string || obj is JSONData)) return Value == (obj is string ? (string)obj : ((JSONNode)obj).Value);
            return false;
        }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

    }

    /// <summary>A JSON object. Entries keep the order they were added in.</summary>
    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        private int Find(string key)
        {
            if (key != null) for (int i = 0; i < items.Count; i++) if (items[i].Key == key) return i;
            return -1;
        }
        public override JSONNode this[string key]
        {
            // A missing key gives the shared Missing node, whose setters do nothing, so
            // obj["a"]["b"] = x with no "a" stores nothing here. SimpleJSON instead hands back a
            // lazily created node that adds "a" to the object on such an assignment.
            get { int i = Find(key); return i < 0 ? Missing : items[i].Value; }
            set { Add(key, value); }
        }
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index].Value : Missing; }
            set { if (index >= 0 && index < items.Count) items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value ?? new JSONNull()); }
        }
        public IEnumerable<string> Keys { get { foreach (var kv in items) if (kv.Key != null) yield return kv.Key; } }
        public override IEnumerable<JSONNode> Children { get { foreach (var kv in items) yield return kv.Value; } }

        /// <summary>Sets the key's value (replacing it), or, without a key, appends the entry.</summary>
        public override void Add(string key, JSONNode item)
        {
            var kv = new KeyValuePair<string, JSONNode>(key, item ?? new JSONNull());
            int i = Find(key);
            if (i >= 0) items[i] = kv; else items.Add(kv);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                // An entry added without a key is written under its position, so the third entry
                // is written as "2". SimpleJSON instead stores such an entry under a newly
                // generated GUID key.
                Quote(sb, items[i].Key ?? i.ToString(CultureInfo.InvariantCulture));
                sb.Append(':');
                items[i].Value.Write(sb);
            }
            sb.Append('}');
        }

        /// <summary>foreach over an object gives its key/value pairs (key null for entries added without one).</summary>
        public new IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return items.GetEnumerator(); }
    }

    /// <summary>A JSON array.</summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : Missing; }
            set { if (index >= 0 && index < items.Count) items[index] = value ?? new JSONNull(); else items.Add(value ?? new JSONNull()); }
        }
        public override JSONNode this[string key] { get { return Missing; } set { Add(value); } }
        public override IEnumerable<JSONNode> Children { get { return items; } }
        public override void Add(string key, JSONNode item) { items.Add(item ?? new JSONNull()); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    /// <summary>A string, number or bool. Values made from C# strings are written as JSON strings.</summary>
    public class JSONData : JSONNode
    {
        private string data;
        private readonly bool literal; // a parsed number or bool, written without quotes

        public JSONData(string value) { data = value ?? ""; }
        internal JSONData(string value, bool literal) { data = value; this.literal = literal; }

        public override string Value { get { return data; } set { data = value ?? ""; } }
        internal override void Write(StringBuilder sb) { if (literal) sb.Append(data); else Quote(sb, data); }
    }

    /// <summary>JSON null: equals null, Value "null".</summary>
    public class JSONNull : JSONNode
    {
        public override string Value { get { return "null"; } set { } }
    }

    public static class JSON
    {
        /// <summary>Reads JSON text; null for empty text, FormatException for malformed text.</summary>
        public static JSONNode Parse(string text)
        {
            if (text == null || text.Trim().Length == 0) return null;
            int p = 0;
            JSONNode n = Read(text, ref p);
            Skip(text, ref p);
            if (p < text.Length) throw Fail(text, p);
            return n;
        }

        private static Exception Fail(string s, int p) { return new FormatException("JSON Parse: unexpected " + (p < s.Length ? "'" + s[p] + "'" : "end") + " at " + p); }

        private static void Skip(string s, ref int p) { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

        private static void Expect(string s, ref int p, char c)
        {
            Skip(s, ref p);
            if (p >= s.Length || s[p] != c) throw Fail(s, p);
            p++;
        }

        private static JSONNode Read(string s, ref int p)
        {
            Skip(s, ref p);
            if (p >= s.Length) throw Fail(s, p);
            char c = s[p];
            if (c == '{')
            {
                var o = new JSONClass();
                p++; Skip(s, ref p);
                if (p < s.Length && s[p] == '}') { p++; return o; }
                while (true)
                {
                    Skip(s, ref p);
                    if (p >= s.Length || s[p] != '"') throw Fail(s, p);
                    string key = ReadString(s, ref p);
                    Expect(s, ref p, ':');
                    o.Add(key, Read(s, ref p));
                    Skip(s, ref p);
                    if (p < s.Length && s[p] == ',') { p++; continue; }
                    Expect(s, ref p, '}');
                    return o;
                }
            }
            if (c == '[')
            {
                var a = new JSONArray();
                p++; Skip(s, ref p);
                if (p < s.Length && s[p] == ']') { p++; return a; }
                while (true)
                {
                    a.Add(Read(s, ref p));
                    Skip(s, ref p);
                    if (p < s.Length && s[p] == ',') { p++; continue; }
                    Expect(s, ref p, ']');
                    return a;
                }
            }
            if (c == '"') return new JSONData(ReadString(s, ref p));
            int start = p;
            while (p < s.Length && (char.IsLetterOrDigit(s[p]) || s[p] == '-' || s[p] == '+' || s[p] == '.')) p++;
            string tok = s.Substring(start, p - start);
            double d;
            if (tok == "null") return new JSONNull();
            if (tok == "true" || tok == "false") return new JSONData(tok, true);
            if (tok.Length > 0 && (tok[0] == '-' || char.IsDigit(tok[0])) && double.TryParse(tok, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return new JSONData(tok, true);
            // A bare word other than null, true, false or a number throws here. SimpleJSON's
            // parser keeps unquoted words as string values.
            throw Fail(s, start);
        }

        private static string ReadString(string s, ref int p)
        {
            var sb = new StringBuilder();
            p++; // opening quote
            while (p < s.Length)
            {
                char c = s[p++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (p >= s.Length) break;
                char e = s[p++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        int code;
                        if (p + 4 > s.Length || !int.TryParse(s.Substring(p, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code)) throw Fail(s, p);
                        sb.Append((char)code); p += 4; break;
                    default: sb.Append(e); break; // \" \\ \/
                }
            }
            throw Fail(s, p);
        }
    }
}
