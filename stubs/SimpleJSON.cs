// Stand-in for the SimpleJSON library: the members Model reads, handing on to System.Text.Json.
// A missing key reads as null, 0 or an empty array.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string _json)
        {
            return new JSONNode(JsonDocument.Parse(_json).RootElement);
        }
    }

    public class JSONNode
    {
        protected readonly JsonElement? m_element;

        public JSONNode(JsonElement? _element)
        {
            m_element = _element;
        }

        public JSONNode this[string _key]
        {
            get
            {
                JsonElement value;
                return new JSONNode(m_element?.ValueKind == JsonValueKind.Object && m_element.Value.TryGetProperty(_key, out value) ? value : (JsonElement?)null);
            }
        }

        public JSONNode this[int _index]
        {
            get { return AsArray[_index]; }
        }

        public JSONArray AsArray
        {
            // A node that is not an array gives an empty array in this stub, unlike SimpleJSON,
            // which gives null.
            get { return new JSONArray(m_element?.ValueKind == JsonValueKind.Array ? m_element : null); }
        }

        public int AsInt
        {
            get
            {
                int value;
                if (m_element?.ValueKind == JsonValueKind.Number)
                {
                    // A fractional number such as 1.5 throws here, whereas SimpleJSON truncates it
                    // to 1.
                    return m_element.Value.GetInt32();
                }
                return int.TryParse((string)this, out value) ? value : 0;
            }
        }

        public static implicit operator string(JSONNode _node)
        {
            if (_node.m_element?.ValueKind == JsonValueKind.String)
            {
                return _node.m_element.Value.GetString();
            }
            return _node.m_element?.ValueKind == JsonValueKind.Number ? _node.m_element.Value.GetRawText() : null;
        }
    }

    public class JSONArray : JSONNode
    {
        public JSONArray(JsonElement? _element) : base(_element)
        {
        }

        public int Count
        {
            get { return m_element == null ? 0 : m_element.Value.GetArrayLength(); }
        }

        public new JSONNode this[int _index]
        {
            get { return new JSONNode(_index >= 0 && _index < Count ? m_element.Value[_index] : (JsonElement?)null); }
        }
    }
}
