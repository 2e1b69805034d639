// Stand-in for UnityEngine.JsonUtility, with the engine's serializer rules: public and [SerializeField] fields
// (no properties, no dictionaries), nested [Serializable] classes/structs, arrays and List<T>; enums as ints;
// null strings as "", null nested objects as default instances, Object references as {"instanceID":n}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// ToJson and FromJsonOverwrite walk the fields that Cloner.Fields selects, so they also write
    /// and read lists of lists and arrays of arrays, which Unity's JsonUtility skips as unsupported
    /// nested containers.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, obj.GetType(), 0);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object o = New(type);
            FromJsonOverwrite(json, o);
            return o;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException("objectToOverwrite");
            if (string.IsNullOrEmpty(json)) return;
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
                if (doc.RootElement.ValueKind == JsonValueKind.Object) ReadInto(doc.RootElement, objectToOverwrite, 0);
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static string Float(float f) { return Float((double)f, f.ToString("R", CultureInfo.InvariantCulture)); }
        internal static string Float(double f) { return Float(f, f.ToString("R", CultureInfo.InvariantCulture)); }
        static string Float(double f, string s)
        {
            if (double.IsNaN(f) || double.IsInfinity(f)) return "0.0";
            return s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0 ? s + ".0" : s;
        }

        static bool IsList(Type t) { return t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)); }
        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

        static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            if (obj == null && depth <= 10 && !typeof(Object).IsAssignableFrom(type)) obj = New(type);
            if (obj != null && depth <= 10)
                foreach (var f in Cloner.Fields(type, false))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteRawValue(Float((float)v));
            else if (t == typeof(double)) w.WriteRawValue(Float((double)v));
            else if (t == typeof(char)) w.WriteNumberValue((int)(char)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", (v as Object) ? ((Object)v).GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (IsList(t))
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) WriteValue(w, x, ElementType(t), depth + 1);
                w.WriteEndArray();
            }
            else WriteObject(w, v, t, depth + 1);
        }

        static void ReadInto(JsonElement e, object obj, int depth)
        {
            foreach (var f in Cloner.Fields(obj.GetType(), false))
            {
                JsonElement v;
                if (!e.TryGetProperty(f.Name, out v)) continue;
                f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj), depth));
            }
        }

        static object ReadValue(JsonElement v, Type t, object current, int depth)
        {
            var k = v.ValueKind;
            if (t == typeof(string)) return k == JsonValueKind.String ? v.GetString() : k == JsonValueKind.Null ? "" : v.GetRawText();
            if (t == typeof(bool)) return k == JsonValueKind.True || (k == JsonValueKind.Number && v.GetDouble() != 0);
            if (t.IsEnum || (t.IsPrimitive && t != typeof(bool)))
            {
                double d = 0;
                if (k == JsonValueKind.Number) d = v.GetDouble();
                else if (k == JsonValueKind.String) double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
                else if (k == JsonValueKind.True) d = 1;
                if (t.IsEnum) return Enum.ToObject(t, (long)d);
                if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(d, t);
                if (k == JsonValueKind.Number && v.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
                {
                    long l;
                    if (v.TryGetInt64(out l)) return Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
                }
                return Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t)) return current;
            if (IsList(t))
            {
                var et = ElementType(t);
                var items = new List<object>();
                if (k == JsonValueKind.Array) foreach (var x in v.EnumerateArray()) items.Add(ReadValue(x, et, null, depth + 1));
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in items) list.Add(x);
                return list;
            }
            if (depth > 10) return current;
            var o = current ?? New(t);
            if (k == JsonValueKind.Object) ReadInto(v, o, depth + 1);
            return o;
        }
    }
}
