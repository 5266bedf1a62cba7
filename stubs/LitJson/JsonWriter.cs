// Stand-in for LitJson's JsonWriter: writes JSON text step by step, handed on to Newtonsoft.Json's JsonTextWriter.
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace LitJson
{
    /// <summary>
    /// Writing out of order, such as a value where a property name is due or an end with no start,
    /// throws Newtonsoft's JsonWriterException here, unlike LitJson, which throws its own
    /// JsonException.
    /// </summary>
    public class JsonWriter
    {
        private readonly StringBuilder builder;
        private readonly JsonTextWriter writer;

        public JsonWriter() : this(new StringBuilder())
        {
        }

        public JsonWriter(StringBuilder sb)
        {
            builder = sb;
            writer = new JsonTextWriter(new StringWriter(sb));
        }

        public void WriteObjectStart()
        {
            writer.WriteStartObject();
        }

        public void WriteObjectEnd()
        {
            writer.WriteEndObject();
        }

        public void WriteArrayStart()
        {
            writer.WriteStartArray();
        }

        public void WriteArrayEnd()
        {
            writer.WriteEndArray();
        }

        public void WritePropertyName(string property_name)
        {
            writer.WritePropertyName(property_name);
        }

        public void Write(string str)
        {
            if (str == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteValue(str);
            }
        }

        public void Write(bool boolean)
        {
            writer.WriteValue(boolean);
        }

        public void Write(int number)
        {
            writer.WriteValue(number);
        }

        public void Write(long number)
        {
            writer.WriteValue(number);
        }

        public void Write(double number)
        {
            writer.WriteValue(number);
        }

        // The JSON written so far.
        public override string ToString()
        {
            writer.Flush();
            return builder.ToString();
        }
    }
}
