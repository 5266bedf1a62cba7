// Stand-in for LitJson's JsonData: one JSON value (object, array, string, number, boolean or none) that can be read,
// changed and written back as JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace LitJson
{
    public class JsonData : IJsonWrapper, IEnumerable
    {
        private JsonType type;
        private object value;                                 // string, int, long, double or bool
        private List<JsonData> array;
        private List<string> keys;                            // object keys in the order they were added
        private Dictionary<string, JsonData> properties;

        public JsonData()
        {
        }

        public JsonData(bool boolean)
        {
            type = JsonType.Boolean;
            value = boolean;
        }

        public JsonData(int number)
        {
            type = JsonType.Int;
            value = number;
        }

        public JsonData(long number)
        {
            type = JsonType.Long;
            value = number;
        }

        public JsonData(double number)
        {
            type = JsonType.Double;
            value = number;
        }

        public JsonData(string str)
        {
            type = JsonType.String;
            value = str;
        }

        public ICollection<string> Keys
        {
            get
            {
                EnsureObject();
                return keys.AsReadOnly();
            }
        }

        public JsonData this[string prop_name]
        {
            get
            {
                EnsureObject();
                JsonData data;
                if (!properties.TryGetValue(prop_name, out data))
                {
                    throw new KeyNotFoundException("The given key '" + prop_name + "' was not present in the JsonData");
                }
                return data;
            }
            set
            {
                EnsureObject();
                if (!properties.ContainsKey(prop_name))
                {
                    keys.Add(prop_name);
                }
                properties[prop_name] = value;
            }
        }

        // Makes this value an array (if it is none yet) and appends to it; answers the new element's index.
        public int Add(object value)
        {
            EnsureArray();
            array.Add(ToJsonData(value));
            return array.Count - 1;
        }

        public void SetJsonType(JsonType newType)
        {
            if (type == newType)
            {
                return;
            }
            type = newType;
            value = null;
            array = null;
            keys = null;
            properties = null;
            switch (newType)
            {
                case JsonType.Object:
                    keys = new List<string>();
                    properties = new Dictionary<string, JsonData>();
                    break;
                case JsonType.Array:
                    array = new List<JsonData>();
                    break;
                case JsonType.String:
                    value = string.Empty;
                    break;
                case JsonType.Int:
                    value = 0;
                    break;
                case JsonType.Long:
                    value = 0L;
                    break;
                case JsonType.Double:
                    value = 0.0;
                    break;
                case JsonType.Boolean:
                    value = false;
                    break;
            }
        }

        // Array elements, or the values of an object's properties in order.
        public IEnumerator GetEnumerator()
        {
            if (type == JsonType.Array)
            {
                return array.GetEnumerator();
            }
            // For an object this gives the property values, whereas LitJson enumerates its
            // dictionary and so gives key-value pairs.
            if (type == JsonType.Object)
            {
                List<JsonData> values = new List<JsonData>();
                foreach (string key in keys)
                {
                    values.Add(properties[key]);
                }
                return values.GetEnumerator();
            }
            throw new InvalidOperationException("Instance of JsonData is not a list or a dictionary");
        }

        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            ToJson(writer);
            return writer.ToString();
        }

        public void ToJson(JsonWriter writer)
        {
            switch (type)
            {
                case JsonType.Object:
                    writer.WriteObjectStart();
                    foreach (string key in keys)
                    {
                        writer.WritePropertyName(key);
                        WriteValue(properties[key], writer);
                    }
                    writer.WriteObjectEnd();
                    break;
                case JsonType.Array:
                    writer.WriteArrayStart();
                    foreach (JsonData element in array)
                    {
                        WriteValue(element, writer);
                    }
                    writer.WriteArrayEnd();
                    break;
                case JsonType.String:
                    writer.Write((string)value);
                    break;
                case JsonType.Int:
                    writer.Write((int)value);
                    break;
                case JsonType.Long:
                    writer.Write((long)value);
                    break;
                case JsonType.Double:
                    writer.Write((double)value);
                    break;
                case JsonType.Boolean:
                    writer.Write((bool)value);
                    break;
                default:
                    writer.Write((string)null);
                    break;
            }
        }

        private static void WriteValue(JsonData data, JsonWriter writer)
        {
            if (data == null)
            {
                writer.Write((string)null);
            }
            else
            {
                data.ToJson(writer);
            }
        }

        // A string is itself; numbers and booleans their text; an object or array its JSON.
        public override string ToString()
        {
            switch (type)
            {
                case JsonType.String:
                    return (string)value;
                case JsonType.Int:
                case JsonType.Long:
                case JsonType.Boolean:
                    return value.ToString();
                // LitJson formats a double with the current culture; the invariant culture here
                // always writes a dot as the decimal point.
                case JsonType.Double:
                    return ((double)value).ToString(CultureInfo.InvariantCulture);
                // LitJson gives the fixed text "JsonData object" or "JsonData array" here instead
                // of the JSON.
                case JsonType.Object:
                case JsonType.Array:
                    return ToJson();
                default:
                    return "Uninitialized JsonData";
            }
        }

        internal static JsonData ToJsonData(object obj)
        {
            if (obj == null || obj is JsonData)
            {
                return (JsonData)obj;
            }
            if (obj is bool)
            {
                return new JsonData((bool)obj);
            }
            // LitJson wraps only bool, int, long, double and string and throws ArgumentException
            // for any other type; this stub also takes the smaller and unsigned integer types,
            // float and decimal, converting them as below.
            if (obj is int || obj is short || obj is byte || obj is sbyte || obj is ushort)
            {
                return new JsonData(Convert.ToInt32(obj));
            }
            if (obj is long || obj is uint || obj is ulong)
            {
                return new JsonData(Convert.ToInt64(obj));
            }
            if (obj is double || obj is float || obj is decimal)
            {
                return new JsonData(Convert.ToDouble(obj, CultureInfo.InvariantCulture));
            }
            if (obj is string)
            {
                return new JsonData((string)obj);
            }
            // Any other object goes through JsonMapper to JSON text and back, where LitJson would
            // throw.
            return JsonMapper.ToObject(JsonMapper.ToJson(obj));
        }

        private void EnsureObject()
        {
            if (type == JsonType.None)
            {
                SetJsonType(JsonType.Object);
            }
            if (type != JsonType.Object)
            {
                throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            }
        }

        private void EnsureArray()
        {
            if (type == JsonType.None)
            {
                SetJsonType(JsonType.Array);
            }
            if (type != JsonType.Array)
            {
                throw new InvalidOperationException("Instance of JsonData is not a list");
            }
        }
    }
}
