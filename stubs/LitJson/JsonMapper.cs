// Stand-in for LitJson's JsonMapper: JSON text to JsonData or to a typed object and back, handed on to Newtonsoft.Json.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(json));
            reader.DateParseHandling = DateParseHandling.None;
            reader.FloatParseHandling = FloatParseHandling.Double;
            // Text that is not valid JSON throws Newtonsoft's JsonReaderException here, unlike
            // LitJson, which throws its own JsonException.
            return FromToken(JToken.ReadFrom(reader));
        }

        public static string ToJson(object obj)
        {
            JsonData data = obj as JsonData;
            if (data != null)
            {
                return data.ToJson();
            }
            return JsonConvert.SerializeObject(obj);
        }

        private static JsonData FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                {
                    JsonData data = new JsonData();
                    data.SetJsonType(JsonType.Object);
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        data[property.Name] = FromToken(property.Value);
                    }
                    return data;
                }
                case JTokenType.Array:
                {
                    JsonData data = new JsonData();
                    data.SetJsonType(JsonType.Array);
                    foreach (JToken element in (JArray)token)
                    {
                        data.Add(FromToken(element));
                    }
                    return data;
                }
                case JTokenType.Integer:
                {
                    object number = ((JValue)token).Value;
                    if (number is long && (long)number >= int.MinValue && (long)number <= int.MaxValue)
                    {
                        return new JsonData((int)(long)number);
                    }
                    if (number is long)
                    {
                        return new JsonData((long)number);
                    }
                    return new JsonData(Convert.ToDouble(number));
                }
                case JTokenType.Float:
                    return new JsonData((double)token);
                case JTokenType.Boolean:
                    return new JsonData((bool)token);
                case JTokenType.String:
                    return new JsonData((string)token);
                case JTokenType.Null:
                    return null;
                default:
                    return new JsonData(token.ToString());
            }
        }
    }
}
