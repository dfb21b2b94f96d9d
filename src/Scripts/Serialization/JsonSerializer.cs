using System;
using System.IO;
using System.Collections.Generic;

using Newtonsoft.Json;

using Fashionista.Helpers;

namespace Backend.Serialization
{
    /// <summary>
    /// Writes IJsonSerializable objects as json, in the form that SerializedObject reads back:
    /// dates as unix time, dictionaries as objects keyed by their keys.
    /// In Normal mode the serializer writes the root object itself; with SkipWriteRoot the first object
    /// written becomes the root. An object written under an empty name inside an object writes its fields there.
    /// </summary>
    public class JsonSerializer : IJsonSerializer, IDisposable
    {
        JsonTextWriter writer;
        JsonSerializerMode mode;

        public JsonSerializer(TextWriter textWriter, JsonSerializerMode mode = JsonSerializerMode.Normal, bool prettyPrint = false)
        {
            this.writer = new JsonTextWriter(textWriter);
            this.writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
            this.writer.CloseOutput = false;
            this.mode = mode;

            if (mode == JsonSerializerMode.Normal)
            {
                writer.WriteStartObject();
            }
        }

        public void Dispose()
        {
            if (writer == null)
            {
                return;
            }

            if (mode == JsonSerializerMode.Normal)
            {
                writer.WriteEndObject();
            }

            writer.Flush();
            writer.Close();
            writer = null;
        }

        #region Static helpers

        /// <summary>
        /// Serializes the object as a json string, its fields at the root.
        /// </summary>
        public static string SerializeAsString(IJsonSerializable obj, bool prettyPrint = false)
        {
            if (obj == null)
            {
                return string.Empty;
            }

            var textWriter = new StringWriter();
            using (var serializer = new JsonSerializer(textWriter, JsonSerializerMode.SkipWriteRoot, prettyPrint))
            {
                serializer.WriteObject(string.Empty, obj);
            }

            return textWriter.ToString();
        }

        /// <summary>
        /// Serializes the objects as a json string that holds them as an array under the given name.
        /// </summary>
        public static string SerializeArray<T>(string arrayName, IEnumerable<T> objs, bool prettyPrint = false) where T : class, IJsonSerializable, new()
        {
            var textWriter = new StringWriter();
            using (var serializer = new JsonSerializer(textWriter, JsonSerializerMode.Normal, prettyPrint))
            {
                serializer.WriteObject(arrayName, objs);
            }

            return textWriter.ToString();
        }

        #endregion

        #region Internal

        private void WriteName(string name)
        {
            // Outside an object (the root, or an array element) a value has no name.
            if (writer.WriteState == WriteState.Object)
            {
                writer.WritePropertyName(name ?? string.Empty);
            }
        }

        private void WriteArray<T>(string name, IEnumerable<T> value, Action<T> writeElement)
        {
            WriteName(name);
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var element in value)
            {
                writeElement(element);
            }
            writer.WriteEndArray();
        }

        private void WriteDictionary<Key, Value>(string name, Dictionary<Key, Value> value, Action<Value> writeElement)
        {
            WriteName(name);
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            foreach (var pair in value)
            {
                writer.WritePropertyName(Convert.ToString(pair.Key, System.Globalization.CultureInfo.InvariantCulture));
                writeElement(pair.Value);
            }
            writer.WriteEndObject();
        }

        private void WriteSerializable(IJsonSerializable value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            value.Serialize(this);
            writer.WriteEndObject();
        }

        private void WriteDateTime(DateTime value)
        {
            writer.WriteValue(DateTimeUtility.ToUnixTime(value));
        }

        #endregion

        #region IJsonSerializer implementation

        public void WriteValue(string name, byte value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, int value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, long value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, short value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, uint value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, ulong value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, ushort value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, sbyte value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, float value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, double value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, decimal value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, string value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, bool value) { WriteName(name); writer.WriteValue(value); }
        public void WriteValue(string name, DateTime value) { WriteName(name); WriteDateTime(value); }
        public void WriteValue(string name, TimeSpan value) { WriteName(name); writer.WriteValue(value); }

        public void WriteValue(string name, IEnumerable<byte> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<int> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<long> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<short> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<uint> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<ulong> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<ushort> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<sbyte> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<float> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<double> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<decimal> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<string> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<bool> value) { WriteArray(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, IEnumerable<DateTime> value) { WriteArray(name, value, WriteDateTime); }
        public void WriteValue(string name, IEnumerable<TimeSpan> value) { WriteArray(name, value, e => writer.WriteValue(e)); }

        public void WriteValue(string name, Dictionary<int, int> value) { WriteDictionary(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, Dictionary<int, string> value) { WriteDictionary(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, Dictionary<string, int> value) { WriteDictionary(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, Dictionary<long, long> value) { WriteDictionary(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, Dictionary<long, string> value) { WriteDictionary(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, Dictionary<string, long> value) { WriteDictionary(name, value, e => writer.WriteValue(e)); }
        public void WriteValue(string name, Dictionary<string, string> value) { WriteDictionary(name, value, e => writer.WriteValue(e)); }

        public void WriteObject<T>(string name, T value) where T : class, IJsonSerializable, new()
        {
            WriteObject(name, (IJsonSerializable)value);
        }

        public void WriteObject<T>(string name, IEnumerable<T> value) where T : class, IJsonSerializable, new()
        {
            WriteArray(name, value, WriteSerializable);
        }

        public void WriteObject<T>(string name, Dictionary<string, T> value) where T : class, IJsonSerializable, new()
        {
            WriteDictionary(name, value, WriteSerializable);
        }

        public void WriteObject<T>(string name, Dictionary<int, T> value) where T : class, IJsonSerializable, new()
        {
            WriteDictionary(name, value, WriteSerializable);
        }

        public void WriteObject<T>(string name, Dictionary<long, T> value) where T : class, IJsonSerializable, new()
        {
            WriteDictionary(name, value, WriteSerializable);
        }

        public void WriteObject(string name, IJsonSerializable value)
        {
            // An object without a name inside an object writes its fields there (SerializedObject.TrySetObject reads it back from there).
            if (string.IsNullOrEmpty(name) && writer.WriteState == WriteState.Object)
            {
                if (value != null)
                {
                    value.Serialize(this);
                }
                return;
            }

            WriteName(name);
            WriteSerializable(value);
        }

        #endregion
    }
}
