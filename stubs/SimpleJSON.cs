// Stand-in for the SimpleJSON library (no registry serves it), built on System.Text.Json: parsing,
// lookups by key and index, and the conversions the scripts use. A string reads as its bare value;
// a missing key reads as null, 0 or false.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Text that is no JSON gives an empty node.</summary>
        public static JSONNode Parse(string text)
        {
            try
            {
                return new JSONNode(JsonDocument.Parse(text).RootElement.Clone());
            }
            catch (System.Exception)
            {
                return new JSONNode(null);
            }
        }
    }

    public class JSONNode
    {
        private readonly JsonElement? element;

        internal JSONNode(JsonElement? element)
        {
            this.element = element;
        }

        public JSONNode this[string key] => new JSONNode(Kind == JsonValueKind.Object && element.Value.TryGetProperty(key, out JsonElement value) ? value : (JsonElement?)null);

        public JSONNode this[int index] => new JSONNode(Kind == JsonValueKind.Array && index >= 0 && index < Count ? element.Value[index] : (JsonElement?)null);

        public int Count => Kind == JsonValueKind.Array ? element.Value.GetArrayLength() : 0;

        public int AsInt => (int)AsDouble;

        public float AsFloat => (float)AsDouble;

        public bool AsBool => Kind == JsonValueKind.True || AsDouble != 0 || bool.TryParse(Value, out bool b) && b;

        private double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;

        private JsonValueKind Kind => element?.ValueKind ?? JsonValueKind.Undefined;

        private string Value
        {
            get
            {
                switch (Kind)
                {
                    case JsonValueKind.Undefined:
                    case JsonValueKind.Null:
                        return null;
                    case JsonValueKind.String:
                        return element.Value.GetString();
                    default:
                        return element.Value.GetRawText();
                }
            }
        }

        public static implicit operator string(JSONNode node)
        {
            return node?.Value;
        }

        public static implicit operator int(JSONNode node)
        {
            return node.AsInt;
        }

        public static implicit operator float(JSONNode node)
        {
            return node.AsFloat;
        }

        public static implicit operator bool(JSONNode node)
        {
            return node.AsBool;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
