// Stand-in for Photon's value serialization: each value as JSON tagged with its type, so that it arrives as the same .NET type.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Photon sends these values in its own binary protocol; this stub instead writes each one as a
/// JSON object with a single key naming its type, and Read switches on that key to rebuild the
/// value.
/// </summary>
internal static class PhotonCodec
{
    static readonly Dictionary<string, Type> enumTypes = new Dictionary<string, Type>();

    public static void Write(Utf8JsonWriter w, object v)
    {
        if (v == null)
        {
            w.WriteNullValue();
            return;
        }
        w.WriteStartObject();
        if (v is int) w.WriteNumber("i", (int)v);
        else if (v is float) w.WriteNumber("f", (float)v);
        else if (v is string) w.WriteString("s", (string)v);
        else if (v is bool) w.WriteBoolean("b", (bool)v);
        else if (v is byte) w.WriteNumber("y", (byte)v);
        else if (v is short) w.WriteNumber("h", (short)v);
        else if (v is long) w.WriteNumber("l", (long)v);
        else if (v is double) w.WriteNumber("d", (double)v);
        else if (v is Enum)
        {
            w.WriteString("e", v.GetType().FullName);
            w.WriteNumber("v", Convert.ToInt64(v));
        }
        else if (v is Vector3)
        {
            Vector3 p = (Vector3)v;
            WriteFloats(w, "v3", p.x, p.y, p.z);
        }
        else if (v is Vector2)
        {
            Vector2 p = (Vector2)v;
            WriteFloats(w, "v2", p.x, p.y);
        }
        else if (v is Quaternion)
        {
            Quaternion q = (Quaternion)v;
            WriteFloats(w, "q", q.x, q.y, q.z, q.w);
        }
        else if (v is byte[]) w.WriteBase64String("ya", (byte[])v);
        else if (v is int[])
        {
            w.WriteStartArray("ia");
            foreach (int i in (int[])v) w.WriteNumberValue(i);
            w.WriteEndArray();
        }
        else if (v is float[]) WriteFloats(w, "fa", (float[])v);
        else if (v is string[])
        {
            w.WriteStartArray("sa");
            foreach (string s in (string[])v) w.WriteStringValue(s);
            w.WriteEndArray();
        }
        else if (v is object[])
        {
            w.WriteStartArray("oa");
            foreach (object o in (object[])v) Write(w, o);
            w.WriteEndArray();
        }
        else if (v is System.Collections.Hashtable)
        {
            w.WriteStartArray("ht");
            foreach (System.Collections.DictionaryEntry e in (System.Collections.Hashtable)v)
            {
                w.WriteStartArray();
                Write(w, e.Key);
                Write(w, e.Value);
                w.WriteEndArray();
            }
            w.WriteEndArray();
        }
        else
        {
            throw new ArgumentException("Photon can't serialize a value of type " + v.GetType().FullName);
        }
        w.WriteEndObject();
    }

    static void WriteFloats(Utf8JsonWriter w, string tag, params float[] values)
    {
        w.WriteStartArray(tag);
        foreach (float f in values) w.WriteNumberValue(f);
        w.WriteEndArray();
    }

    public static object Read(JsonElement e)
    {
        if (e.ValueKind != JsonValueKind.Object) return null;
        foreach (JsonProperty p in e.EnumerateObject())
        {
            JsonElement v = p.Value;
            switch (p.Name)
            {
                case "i": return v.GetInt32();
                case "f": return v.GetSingle();
                case "s": return v.GetString();
                case "b": return v.GetBoolean();
                case "y": return v.GetByte();
                case "h": return v.GetInt16();
                case "l": return v.GetInt64();
                case "d": return v.GetDouble();
                case "e": return Enum.ToObject(EnumType(v.GetString()), e.GetProperty("v").GetInt64());
                case "v3": return new Vector3(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
                case "v2": return new Vector2(v[0].GetSingle(), v[1].GetSingle());
                case "q": return new Quaternion(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle(), v[3].GetSingle());
                case "ya": return v.GetBytesFromBase64();
                case "ia":
                {
                    int[] a = new int[v.GetArrayLength()];
                    for (int i = 0; i < a.Length; i++) a[i] = v[i].GetInt32();
                    return a;
                }
                case "fa":
                {
                    float[] a = new float[v.GetArrayLength()];
                    for (int i = 0; i < a.Length; i++) a[i] = v[i].GetSingle();
                    return a;
                }
                case "sa":
                {
                    string[] a = new string[v.GetArrayLength()];
                    for (int i = 0; i < a.Length; i++) a[i] = v[i].GetString();
                    return a;
                }
                case "oa": return ReadArray(v);
                case "ht": return ReadTable(e);
            }
        }
        return null;
    }

    public static object[] ReadArray(JsonElement arr)
    {
        if (arr.ValueKind != JsonValueKind.Array) return new object[0];
        object[] a = new object[arr.GetArrayLength()];
        for (int i = 0; i < a.Length; i++) a[i] = Read(arr[i]);
        return a;
    }

    // A tagged table {"ht":[[key,value],...]}; a missing or null element gives an empty table.
    public static ExitGames.Client.Photon.Hashtable ReadTable(JsonElement e)
    {
        ExitGames.Client.Photon.Hashtable table = new ExitGames.Client.Photon.Hashtable();
        JsonElement pairs;
        if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("ht", out pairs))
        {
            foreach (JsonElement pair in pairs.EnumerateArray())
            {
                object key = Read(pair[0]);
                if (key != null) table[key] = Read(pair[1]);
            }
        }
        return table;
    }

    static Type EnumType(string fullName)
    {
        Type t;
        lock (enumTypes)
        {
            if (enumTypes.TryGetValue(fullName, out t)) return t;
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(fullName);
                if (t != null) break;
            }
            if (t == null) throw new ArgumentException("Photon can't find the enum type " + fullName);
            enumTypes[fullName] = t;
            return t;
        }
    }
}
