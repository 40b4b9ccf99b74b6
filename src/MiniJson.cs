// MiniJSON: JSON text to and from Dictionary<string, object>, List<object>, long, double, bool, string and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace JalvaBex.MiniJSON
{
    public static class Json
    {
        // Invalid text gives null.
        public static object Deserialize(string json)
        {
            // A null argument gives null at once, without parsing.
            if (json == null) return null;
            try
            {
                // Read copies every value out into plain strings, numbers, dictionaries and lists,
                // so nothing refers to the document after it is disposed.
                using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Dictionary<string, object>();
                    // A key that appears twice keeps its last value.
                    foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Read(p.Value);
                    return table;
                case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.String: return e.GetString();
                // Whole numbers that fit a long become long, others double: 42 gives a long, while
                // 3.5 and 1e20 give doubles.
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                // JSON null, and any kind not matched above, gives null.
                default: return null;
            }
        }

        public static string Serialize(object obj)
        {
            var stream = new MemoryStream();
            // The writer is disposed, which flushes it, before the stream is read, so ToArray
            // holds the whole text.
            using (var w = new Utf8JsonWriter(stream)) Write(w, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static void Write(Utf8JsonWriter w, object o)
        {
            switch (o)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                // Dictionaries are tested before lists and become objects whose property names are
                // the keys' ToString text.
                case IDictionary d:
                    w.WriteStartObject();
                    foreach (DictionaryEntry p in d) { w.WritePropertyName(p.Key.ToString()); Write(w, p.Value); }
                    w.WriteEndObject();
                    break;
                case IList list:
                    w.WriteStartArray();
                    foreach (object v in list) Write(w, v);
                    w.WriteEndArray();
                    break;
                case float f: w.WriteNumberValue(f); break;
                // Double and decimal both go through double, so a decimal can lose digits.
                case double or decimal: w.WriteNumberValue(Convert.ToDouble(o)); break;
                // ulong has its own case because values above long.MaxValue would not survive the
                // Int64 conversion below.
                case ulong u: w.WriteNumberValue(u); break;
                case sbyte or byte or short or ushort or int or uint or long: w.WriteNumberValue(Convert.ToInt64(o)); break;
                // Anything else, such as an enum or a char, is written as the string from its
                // ToString.
                default: w.WriteStringValue(o.ToString()); break;
            }
        }
    }
}
