// Stand-in for Facebook.MiniJSON.Json (the small JSON reader/writer bundled with the Facebook SDK for Unity):
// Deserialize gives Dictionary<string, object>, List<object>, long, double, string, bool or null, as the callers
// cast; the parsing is handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>Parses a JSON text; null for null, empty or malformed text.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    if (!reader.Read())
                    {
                        return null;
                    }
                    JToken token = JToken.Load(reader);
                    return ToPlain(token);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dict[property.Name] = ToPlain(property.Value);
                    }
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    // An integer too large for a long is returned here as a double. Facebook's
                    // MiniJSON reads a number without a decimal point through Int64.TryParse, so
                    // the same text gives 0 there.
                    if (value is BigInteger)
                    {
                        return (double)(BigInteger)value;
                    }
                    return System.Convert.ToInt64(value);
                case JTokenType.Float:
                    return System.Convert.ToDouble(((JValue)token).Value);
                case JTokenType.Boolean:
                    return (bool)((JValue)token).Value;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value == null ? null : System.Convert.ToString(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
