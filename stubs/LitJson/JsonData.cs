// Stand-in for LitJson (JSON library): JsonData, a parsed JSON value (object, array, string, number, bool).
// Members as the game uses them; parsing and writing are handed on to Newtonsoft.Json (see JsonMapper).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace LitJson
{
    /// <summary>
    /// A JSON value. JSON null is kept as a null reference, as LitJson does.
    /// </summary>
    public class JsonData
    {
        private enum Kind { Object, Array, String, Int, Long, Double, Boolean }

        private readonly Kind kind;
        private readonly object scalar;
        private readonly List<string> keys;
        private readonly Dictionary<string, JsonData> members;
        private readonly List<JsonData> items;

        private JsonData(Kind kind, object scalar)
        {
            this.kind = kind;
            this.scalar = scalar;
            if (kind == Kind.Object)
            {
                keys = new List<string>();
                members = new Dictionary<string, JsonData>();
            }
            else if (kind == Kind.Array)
            {
                items = new List<JsonData>();
            }
        }

        internal static JsonData NewObject() { return new JsonData(Kind.Object, null); }
        internal static JsonData NewArray() { return new JsonData(Kind.Array, null); }
        internal static JsonData NewString(string value) { return new JsonData(Kind.String, value); }
        internal static JsonData NewInt(int value) { return new JsonData(Kind.Int, value); }
        internal static JsonData NewLong(long value) { return new JsonData(Kind.Long, value); }
        internal static JsonData NewDouble(double value) { return new JsonData(Kind.Double, value); }
        internal static JsonData NewBoolean(bool value) { return new JsonData(Kind.Boolean, value); }

        /// <summary>
        /// Calling Add on a value that is not an array throws NullReferenceException here, because
        /// items is null. LitJson's Add is public; it turns a value with no type yet into an array
        /// and throws InvalidOperationException for other kinds.
        /// </summary>
        internal void Add(JsonData item)
        {
            items.Add(item);
        }

        public bool IsArray
        {
            get { return kind == Kind.Array; }
        }

        public bool IsObject
        {
            get { return kind == Kind.Object; }
        }

        /// <summary>
        /// Number of members of an object or items of an array.
        /// </summary>
        public int Count
        {
            get
            {
                if (kind == Kind.Object)
                {
                    return keys.Count;
                }
                if (kind == Kind.Array)
                {
                    return items.Count;
                }
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        /// <summary>
        /// Property names of an object, in the order of the text.
        /// </summary>
        public ICollection<string> Keys
        {
            get { return EnsureObject().keys.AsReadOnly(); }
        }

        /// <summary>
        /// Member by name; reading a missing name throws KeyNotFoundException, writing adds it.
        /// </summary>
        public JsonData this[string prop_name]
        {
            get
            {
                return EnsureObject().members[prop_name];
            }
            set
            {
                EnsureObject();
                if (!members.ContainsKey(prop_name))
                {
                    keys.Add(prop_name);
                }
                members[prop_name] = value;
            }
        }

        /// <summary>
        /// Item of an array, or the value at that position of an object.
        /// </summary>
        public JsonData this[int index]
        {
            get
            {
                if (kind == Kind.Object)
                {
                    return members[keys[index]];
                }
                return EnsureArray().items[index];
            }
            set
            {
                if (kind == Kind.Object)
                {
                    members[keys[index]] = value;
                    return;
                }
                EnsureArray().items[index] = value;
            }
        }

        public static explicit operator int(JsonData data)
        {
            if (data == null || data.kind != Kind.Int)
            {
                throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            }
            return (int)data.scalar;
        }

        public static explicit operator string(JsonData data)
        {
            // A null JsonData gives null here. LitJson reads the instance without a null check, so
            // casting null there throws NullReferenceException.
            if (data == null)
            {
                return null;
            }
            if (data.kind != Kind.String)
            {
                throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            }
            return (string)data.scalar;
        }

        /// <summary>
        /// The JSON text of this value.
        /// </summary>
        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();
            using (JsonTextWriter writer = JsonWriter.CreateTextWriter(new StringWriter(sb)))
            {
                Write(this, writer);
            }
            return sb.ToString();
        }

        /// <summary>
        /// A scalar's value as text (a string as it is); "JsonData object" or "JsonData array" for collections.
        /// </summary>
        public override string ToString()
        {
            switch (kind)
            {
                case Kind.Object:
                    return "JsonData object";
                case Kind.Array:
                    return "JsonData array";
                default:
                    return scalar.ToString();
            }
        }

        internal static void Write(JsonData data, JsonTextWriter writer)
        {
            if (data == null)
            {
                writer.WriteNull();
                return;
            }
            switch (data.kind)
            {
                case Kind.Object:
                    writer.WriteStartObject();
                    foreach (string key in data.keys)
                    {
                        writer.WritePropertyName(key);
                        Write(data.members[key], writer);
                    }
                    writer.WriteEndObject();
                    break;
                case Kind.Array:
                    writer.WriteStartArray();
                    foreach (JsonData item in data.items)
                    {
                        Write(item, writer);
                    }
                    writer.WriteEndArray();
                    break;
                default:
                    writer.WriteValue(data.scalar);
                    break;
            }
        }

        private JsonData EnsureObject()
        {
            if (kind != Kind.Object)
            {
                throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            }
            return this;
        }

        private JsonData EnsureArray()
        {
            if (kind != Kind.Array)
            {
                throw new InvalidOperationException("Instance of JsonData is not a list");
            }
            return this;
        }
    }
}
