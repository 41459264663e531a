// Stands in for the parser/writer shared by every MiniJSON copy the game uses (LanExt, LantaTo,
// Facebook, the global MiniJSON and Prime31's extensions): it hands on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

internal static class MiniJsonCore
{
    /// <summary>
    /// Parses JSON text as MiniJSON does: null for null or bad text. With legacy set (the old
    /// MiniJSON.jsonDecode / Prime31 hashtableFromJson) objects are Hashtable, arrays ArrayList and
    /// numbers double; otherwise Dictionary&lt;string,object&gt;, List&lt;object&gt;, long or double.
    /// </summary>
    public static object Parse(string json, bool legacy)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            // JsonDocument.Parse rejects any text after the first JSON value, so such input gives
            // null here, where MiniJSON's Deserialize returns the first value it reads and ignores
            // the rest.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return Convert(doc.RootElement, legacy);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object Convert(JsonElement e, bool legacy)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                if (legacy)
                {
                    Hashtable table = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        table[p.Name] = Convert(p.Value, true);
                    }
                    return table;
                }
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    dict[p.Name] = Convert(p.Value, false);
                }
                return dict;
            case JsonValueKind.Array:
                if (legacy)
                {
                    ArrayList array = new ArrayList();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        array.Add(Convert(item, true));
                    }
                    return array;
                }
                List<object> list = new List<object>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(Convert(item, false));
                }
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                long l;
                if (!legacy && e.TryGetInt64(out l))
                {
                    return l;
                }
                return e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    /// <summary>
    /// Writes dictionaries, lists, strings, numbers, bools and null as JSON; any other object is
    /// written as the string of its ToString().
    /// </summary>
    public static string Serialize(object value)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            JsonWriterOptions options = new JsonWriterOptions();
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
            {
                Write(writer, value);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private static void Write(Utf8JsonWriter w, object value)
    {
        if (value == null)
        {
            w.WriteNullValue();
        }
        else if (value is string)
        {
            w.WriteStringValue((string)value);
        }
        else if (value is bool)
        {
            w.WriteBooleanValue((bool)value);
        }
        else if (value is IDictionary)
        {
            w.WriteStartObject();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                w.WritePropertyName(entry.Key.ToString());
                Write(w, entry.Value);
            }
            w.WriteEndObject();
        }
        else if (value is IList)
        {
            w.WriteStartArray();
            foreach (object item in (IList)value)
            {
                Write(w, item);
            }
            w.WriteEndArray();
        }
        else if (value is char)
        {
            w.WriteStringValue(value.ToString());
        }
        else if (value is float)
        {
            w.WriteNumberValue((float)value);
        }
        else if (value is double)
        {
            // Utf8JsonWriter throws on NaN and infinity here and in the float branch above, where
            // MiniJSON writes the number's text.
            w.WriteNumberValue((double)value);
        }
        else if (value is decimal)
        {
            w.WriteNumberValue((decimal)value);
        }
        else if (value is int || value is uint || value is long || value is sbyte || value is byte
                 || value is short || value is ushort || value is ulong)
        {
            w.WriteRawValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
        }
        else
        {
            w.WriteStringValue(value.ToString());
        }
    }
}
