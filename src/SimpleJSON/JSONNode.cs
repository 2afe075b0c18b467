/*
 * Holds the base of every SimpleJSON node, with the default behaviour that the array, object and
 * leaf nodes override, the value conversions, text escaping and the parser that reads back what
 * ToString writes; and the placeholder node an array hands out for an index it does not hold.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }

        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string Value { get { return ""; } set { } }

        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }

        public virtual JSONNode Remove(string aKey) { return null; }

        public virtual JSONNode Remove(int aIndex) { return null; }

        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        public override string ToString() { return "JSONNode"; }

        public virtual string ToString(string aPrefix) { return ToString(); }

        public virtual void Serialize(System.IO.BinaryWriter aWriter) { }

        /// <summary>
        /// The conversions read and write Value as invariant text; text that does not convert reads as 0 or false.
        /// </summary>
        public virtual int AsInt
        {
            get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual double AsDouble
        {
            get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual bool AsBool
        {
            get { bool v; return bool.TryParse(Value, out v) && v; }
            set { Value = value ? "true" : "false"; }
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        public static implicit operator string(JSONNode d)
        {
            return (d == null) ? null : d.Value;
        }

        public static string Escape(string aText)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads JSON text into a tree: objects become JSONClass, arrays JSONArray, and every
        /// quoted or bare value a JSONData holding its text. Malformed text throws.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            Stack<JSONNode> stack = new Stack<JSONNode>();
            JSONNode ctx = null;
            StringBuilder token = new StringBuilder();
            string tokenName = "";
            bool quoted = false;
            bool tokenIsQuoted = false;
            int i = 0;
            while (i < aJSON.Length)
            {
                char c = aJSON[i];
                if (quoted)
                {
                    if (c == '"')
                        quoted = false;
                    else if (c == '\\' && i + 1 < aJSON.Length)
                    {
                        char e = aJSON[++i];
                        switch (e)
                        {
                            case 'n': token.Append('\n'); break;
                            case 'r': token.Append('\r'); break;
                            case 't': token.Append('\t'); break;
                            case 'b': token.Append('\b'); break;
                            case 'f': token.Append('\f'); break;
                            case 'u':
                                token.Append((char)int.Parse(aJSON.Substring(i + 1, 4), NumberStyles.HexNumber));
                                i += 4;
                                break;
                            default: token.Append(e); break;
                        }
                    }
                    else
                        token.Append(c);
                    i++;
                    continue;
                }
                switch (c)
                {
                    case '{':
                    case '[':
                        JSONNode node = (c == '{') ? (JSONNode)new JSONClass() : new JSONArray();
                        if (ctx != null)
                            ctx.Add(tokenName, node);
                        stack.Push(node);
                        ctx = node;
                        tokenName = "";
                        token.Length = 0;
                        break;
                    case '}':
                    case ']':
                        if (ctx == null)
                            throw new FormatException("JSON: unexpected '" + c + "' at " + i);
                        AddToken(ctx, tokenName, token, tokenIsQuoted);
                        tokenName = "";
                        tokenIsQuoted = false;
                        stack.Pop();
                        if (stack.Count == 0)
                            return ctx;
                        ctx = stack.Peek();
                        break;
                    case ':':
                        tokenName = token.ToString();
                        token.Length = 0;
                        tokenIsQuoted = false;
                        break;
                    case ',':
                        if (ctx == null)
                            throw new FormatException("JSON: unexpected ',' at " + i);
                        AddToken(ctx, tokenName, token, tokenIsQuoted);
                        tokenName = "";
                        tokenIsQuoted = false;
                        break;
                    case '"':
                        quoted = true;
                        tokenIsQuoted = true;
                        break;
                    case ' ':
                    case '\t':
                    case '\n':
                    case '\r':
                        break;
                    default:
                        token.Append(c);
                        break;
                }
                i++;
            }
            if (quoted || stack.Count > 0)
                throw new FormatException("JSON: the text ends inside a value");
            return (token.Length > 0 || tokenIsQuoted) ? new JSONData(token.ToString()) : ctx;
        }

        private static void AddToken(JSONNode ctx, string name, StringBuilder token, bool quoted)
        {
            if (token.Length > 0 || quoted)
                ctx.Add(name, new JSONData(token.ToString()));
            token.Length = 0;
        }
    }
    // End of JSONNode

    /// <summary>
    /// Stands for an array item that is not there: it reads as an empty value, and a value
    /// written to it is added to the array it came from.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;

        public JSONLazyCreator(JSONNode aNode)
        {
            m_Node = aNode;
        }

        public override string Value
        {
            get { return ""; }
            set { m_Node.Add("", new JSONData(value)); }
        }

        public override string ToString() { return ""; }
    }
    // End of JSONLazyCreator
}
