// Stand-in for XUPorter's MiniJSON (XUPorterJSON.MiniJSON): JSON text to Hashtable / ArrayList / string / double / bool / null
// and back, handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace XUPorterJSON
{
    public class MiniJSON
    {
        // The value the text holds, or null when the text is not JSON.
        public static object jsonDecode(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                JsonTextReader reader = new JsonTextReader(new StringReader(json));
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                JToken token = JToken.ReadFrom(reader);
                while (reader.Read())
                {
                    if (reader.TokenType != JsonToken.Comment)
                    {
                        return null;
                    }
                }
                return FromToken(token);
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        public static string jsonEncode(object json)
        {
            StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
            using (JsonTextWriter writer = new JsonTextWriter(text))
            {
                Write(writer, json);
            }
            return text.ToString();
        }

        private static object FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                {
                    Hashtable table = new Hashtable();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        table[property.Name] = FromToken(property.Value);
                    }
                    return table;
                }
                case JTokenType.Array:
                {
                    ArrayList list = new ArrayList();
                    foreach (JToken element in (JArray)token)
                    {
                        list.Add(FromToken(element));
                    }
                    return list;
                }
                case JTokenType.Integer:
                case JTokenType.Float:
                    return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.ToString();
            }
        }

        private static void Write(JsonWriter writer, object value)
        {
            IDictionary dictionary = value as IDictionary;
            IList list = value as IList;
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value is string)
            {
                writer.WriteValue((string)value);
            }
            else if (dictionary != null)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (list != null)
            {
                writer.WriteStartArray();
                foreach (object element in list)
                {
                    Write(writer, element);
                }
                writer.WriteEndArray();
            }
            else if (value is bool)
            {
                writer.WriteValue((bool)value);
            }
            else if (value is char)
            {
                writer.WriteValue(value.ToString());
            }
            else if (value is int || value is long || value is short || value is byte || value is sbyte || value is ushort || value is uint)
            {
                writer.WriteValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value is double || value is float || value is decimal || value is ulong)
            {
                double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (number == Math.Floor(number) && Math.Abs(number) < 1e15)
                {
                    writer.WriteValue((long)number);
                }
                else
                {
                    writer.WriteValue(number);
                }
            }
            else
            {
                // Any other value is written as its ToString text here. MiniJSON's own encoder
                // counts a type it cannot serialize as a failure, and its jsonEncode then gives
                // null.
                writer.WriteValue(value.ToString());
            }
        }
    }
}
