// Stand-in for LitJson (JSON library): JsonMapper, JSON text to JsonData and back, handed on to Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    /// <summary>
    /// Converts between JSON text and JsonData.
    /// </summary>
    public class JsonMapper
    {
        /// <summary>
        /// Parses JSON text. Whole numbers become ints where they fit, else longs; others doubles.
        /// </summary>
        public static JsonData ToObject(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                return FromToken(JToken.ReadFrom(reader));
            }
        }

        /// <summary>
        /// JSON text of a value (of a JsonData: its own JSON).
        /// </summary>
        public static string ToJson(object obj)
        {
            JsonData data = obj as JsonData;
            if (data != null)
            {
                return data.ToJson();
            }
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
        }

        private static JsonData FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    JsonData obj = JsonData.NewObject();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        obj[property.Name] = FromToken(property.Value);
                    }
                    return obj;
                case JTokenType.Array:
                    JsonData array = JsonData.NewArray();
                    foreach (JToken item in (JArray)token)
                    {
                        array.Add(FromToken(item));
                    }
                    return array;
                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    if (value is long)
                    {
                        long n = (long)value;
                        if (n >= int.MinValue && n <= int.MaxValue)
                        {
                            return JsonData.NewInt((int)n);
                        }
                        return JsonData.NewLong(n);
                    }
                    return JsonData.NewDouble((double)token);
                case JTokenType.Float:
                    return JsonData.NewDouble((double)token);
                case JTokenType.Boolean:
                    return JsonData.NewBoolean((bool)token);
                case JTokenType.String:
                    return JsonData.NewString((string)token);
                default:
                    return null;
            }
        }
    }
}
