/*
 * Holds the concrete node types of a SimpleJSON tree: an array node backed by a list, an object
 * node backed by a string-keyed dictionary, and a leaf node that keeps every value as text. Both
 * container types give index, add and remove access through the shared JSONNode base. They print
 * themselves as JSON text with ToString and write a tagged binary form with Serialize, recursing
 * into their children. The leaf converts its text to numbers or bools only when asked, and its
 * binary writer chooses a type tag by checking which conversion reproduces the text. The static
 * JSON class is the entry point for parsing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, System.Collections.IEnumerable
    {
        /// <summary>
        /// Children in insertion order; positions after a removed item shift down by one.
        /// </summary>
        private List<JSONNode> m_List = new List<JSONNode>();

        public JSONArray() { }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // Reading outside 0..Count-1 never throws; it returns a new JSONLazyCreator bound
                // to this array rather than a stored child.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                // Any out-of-range index appends, so on a two-item list both this[2] and this[99]
                // place the value at position 2, and a negative index appends too.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        /// <summary>
        /// Arrays have no keys: reading by key always yields null, and writing by key appends the
        /// value and drops the key.
        /// </summary>
        public override JSONNode this[string aKey]
        {
            get { return null; }
            set { m_List.Add(value); }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        /// <summary>
        /// The key is ignored and the item goes to the end, the same as the string setter.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public override JSONNode Remove(int aIndex)
        {
            // An out-of-range index changes nothing and returns null; otherwise the removed node
            // is returned.
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            // Returns the argument whether or not it was found in the list.
            m_List.Remove(aNode);
            return aNode;
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (JSONNode N in m_List)
                    yield return N;
            }
        }
        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode N in m_List)
                yield return N;
        }
        public override string ToString()
        {
            string tmp = "[ ";
            foreach (JSONNode N in m_List)
            {
                // tmp is just "[ " (length 2) until an element is appended, so the separator is
                // written only from the second element on.
                if (tmp.Length > 2)
                    tmp += ", ";
                tmp += N.ToString();
            }
            tmp += " ]";
            return tmp;
        }
        public override string ToString(string aPrefix)
        {
            string tmp = "[ ";
            foreach (JSONNode N in m_List)
            {
                // The first element appends a newline, the prefix and an indent after "[ ", so the
                // length passes 3 only once something has been written; each element goes on its
                // own line, indented three spaces deeper than aPrefix.
                if (tmp.Length > 3)
                    tmp += ", ";
                tmp += "\n" + aPrefix + "   ";
                tmp += N.ToString(aPrefix + "   ");
            }
            tmp += "\n" + aPrefix + "]";
            return tmp;
        }
        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            // Binary layout: one tag byte, the element count as a 32-bit int, then each child's
            // own serialized form in order.
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            for (int i = 0; i < m_List.Count; i++)
            {
                m_List[i].Serialize(aWriter);
            }
        }
    }
    // End of JSONArray

    public class JSONClass : JSONNode, IEnumerable
    {
        /// <summary>
        /// Keys are unique; the int indexer, ToString and Serialize all follow the dictionary's
        /// enumeration order.
        /// </summary>
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public JSONClass() { }
        public override JSONNode this[string aKey]
        {
            get
            {
                // A missing key yields null, not a placeholder; the storage lookups test for null
                // to detect absent entries.
                if (m_Dict.ContainsKey(aKey))
                    return m_Dict[aKey];
                else
                    return null;
            }
            set
            {
                // Assigning to a missing key creates it; assigning to an existing key replaces its
                // value.
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = value;
                else
                    m_Dict.Add(aKey, value);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // Positional access walks the dictionary with ElementAt, so it costs time linear
                // in the index; out-of-range reads give null and out-of-range writes are ignored.
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;
                return m_Dict.ElementAt(aIndex).Value;
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }
        }

        public override int Count
        {
            get { return m_Dict.Count; }
        }


        public override void Add(string aKey, JSONNode aItem)
        {
            // An existing key is overwritten rather than duplicated. A null or empty key gets a
            // freshly generated Guid string as its key, so the item is still stored but can only
            // be reached by position or by enumeration.
            if (!string.IsNullOrEmpty(aKey))
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            }
            else
                m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }

        public override JSONNode Remove(string aKey)
        {
            if (!m_Dict.ContainsKey(aKey))
                return null;
            JSONNode tmp = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;
            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                // First throws when no value matches, and the catch turns that into a null return;
                // only the first matching entry is removed.
                var item = m_Dict.Where(k => k.Value == aNode).First();
                m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                    yield return N.Value;
            }
        }

        /// <summary>
        /// Unlike Childs, enumerating the object itself yields KeyValuePair entries, so callers see
        /// the keys as well as the nodes.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                yield return N;
        }
        public override string ToString()
        {
            string tmp = "{";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                // The opening brace is a single character, so the test only becomes true after the
                // first pair is written; keys are escaped and values print themselves recursively.
                if (tmp.Length > 2)
                    tmp += ", ";
                tmp += "\"" + JSONNode.Escape(N.Key) + "\":" + N.Value.ToString();
            }
            tmp += "}";
            return tmp;
        }
        public override string ToString(string aPrefix)
        {
            string tmp = "{ ";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                if (tmp.Length > 3)
                    tmp += ", ";
                tmp += "\n" + aPrefix + "   ";
                tmp += "\"" + JSONNode.Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix + "   ");
            }
            tmp += "\n" + aPrefix + "}";
            return tmp;
        }
        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            // Binary layout: tag byte, pair count, then for each pair the key as a length-prefixed
            // string followed by the value's serialized form.
            aWriter.Write((byte)JSONBinaryTag.Class);
            aWriter.Write(m_Dict.Count);
            foreach (string K in m_Dict.Keys)
            {
                aWriter.Write(K);
                m_Dict[K].Serialize(aWriter);
            }
        }
    }
    // End of JSONClass

    public class JSONData : JSONNode
    {
        /// <summary>
        /// Every scalar is held as text; the numeric and bool constructors go through the As*
        /// setters, which store the converted text.
        /// </summary>
        private string m_Data;

        public JSONData(string aData)
        {
            m_Data = aData;
        }
        public JSONData(float aData)
        {
            AsFloat = aData;
        }
        public JSONData(double aData)
        {
            AsDouble = aData;
        }
        public JSONData(bool aData)
        {
            AsBool = aData;
        }
        public JSONData(int aData)
        {
            AsInt = aData;
        }

        public override string Value
        {
            get { return m_Data; }
            set { m_Data = value; }
        }


        /// <summary>
        /// Always written as a quoted string, so the number 5 prints as "5" with quotes; aPrefix is
        /// ignored because a leaf needs no indentation.
        /// </summary>
        public override string ToString()
        {
            return "\"" + JSONNode.Escape(m_Data) + "\"";
        }
        public override string ToString(string aPrefix)
        {
            return "\"" + JSONNode.Escape(m_Data) + "\"";
        }
        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            // Picks the narrowest binary tag by round-tripping. Each step sets the scratch node
            // from this node's value read as int, then float, double and bool, and keeps the first
            // type whose regenerated text equals m_Data exactly. Text such as "5" stops at the int
            // step, and text that no conversion reproduces character for character falls through
            // to a plain string.
            var tmp = new JSONData(string.Empty);

            tmp.AsInt = AsInt;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.IntValue);
                aWriter.Write(AsInt);
                return;
            }
            tmp.AsFloat = AsFloat;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.FloatValue);
                aWriter.Write(AsFloat);
                return;
            }
            tmp.AsDouble = AsDouble;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.DoubleValue);
                aWriter.Write(AsDouble);
                return;
            }

            tmp.AsBool = AsBool;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.BoolValue);
                aWriter.Write(AsBool);
                return;
            }
            // Fallback: tag byte plus the raw text as a length-prefixed string.
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data);
        }
    }
    // End of JSONData

    public static class JSON
    {
        /// <summary>
        /// Delegates to JSONNode.Parse.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
