// Replacement for SimpleJSON: JSON.Parse and JSONNode, handing the parsing on to Newtonsoft.Json.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None };
            return new JSONNode(JToken.Load(reader));
        }
    }

    // A missing key or index gives a node without a token: its string is null and its Value "".
    public class JSONNode
    {
        readonly JToken token;

        public JSONNode(JToken token)
        {
            this.token = token;
        }

        public JSONNode this[string key] => new JSONNode((token as JObject)?[key]);

        public JSONNode this[int index] => new JSONNode(token is JArray array && index >= 0 && index < array.Count ? array[index] : null);

        public int Count => token is JContainer container ? container.Count : 0;

        public string Value => token == null || token.Type == JTokenType.Null ? ""
            : token.Type == JTokenType.Boolean ? ((bool)token ? "true" : "false")
            : token is JValue value ? System.Convert.ToString(value.Value, CultureInfo.InvariantCulture)
            : token.ToString(Formatting.None);

        public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;

        public float AsFloat => float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;

        /// <summary>
        /// Text that is not a boolean counts as true only when it parses as a nonzero integer;
        /// SimpleJSON instead treats any non-empty text as true.
        /// </summary>
        public bool AsBool => bool.TryParse(Value, out bool b) ? b : AsInt != 0;

        public static implicit operator string(JSONNode node) => node?.token == null ? null : node.Value;

        public override string ToString() => Value;
    }
}
