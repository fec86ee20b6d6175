// Stand-in for LitJson (JSON library): JsonWriter, writes JSON text piece by piece into a StringBuilder,
// handed on to Newtonsoft.Json's JsonTextWriter.
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace LitJson
{
    /// <summary>
    /// Writes compact JSON into a StringBuilder; the text is there after each call.
    /// </summary>
    public class JsonWriter
    {
        /// <summary>
        /// Calls out of place, such as ending an object that was never started, throw Newtonsoft's
        /// JsonWriterException here, whereas LitJson throws its JsonException.
        /// </summary>
        private readonly JsonTextWriter writer;

        public JsonWriter(StringBuilder sb)
        {
            writer = CreateTextWriter(new StringWriter(sb));
        }

        /// <summary>
        /// Compact output, non-ASCII characters written as \u escapes (as LitJson writes them).
        /// </summary>
        internal static JsonTextWriter CreateTextWriter(TextWriter textWriter)
        {
            JsonTextWriter jsonWriter = new JsonTextWriter(textWriter);
            jsonWriter.Formatting = Formatting.None;
            jsonWriter.StringEscapeHandling = StringEscapeHandling.EscapeNonAscii;
            return jsonWriter;
        }

        public void WriteObjectStart()
        {
            writer.WriteStartObject();
            writer.Flush();
        }

        public void WriteObjectEnd()
        {
            writer.WriteEndObject();
            writer.Flush();
        }

        public void WriteArrayStart()
        {
            writer.WriteStartArray();
            writer.Flush();
        }

        public void WriteArrayEnd()
        {
            writer.WriteEndArray();
            writer.Flush();
        }

        public void WritePropertyName(string property_name)
        {
            writer.WritePropertyName(property_name);
            writer.Flush();
        }

        public void Write(int number)
        {
            writer.WriteValue(number);
            writer.Flush();
        }

        public void Write(double number)
        {
            writer.WriteValue(number);
            writer.Flush();
        }

        /// <summary>
        /// A string value; null is written as JSON null.
        /// </summary>
        public void Write(string str)
        {
            writer.WriteValue(str);
            writer.Flush();
        }
    }
}
