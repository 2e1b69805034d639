// Stands in for the "JSONObject" Unity library (Matt Schoen / Defective Studios): a loose JSON tree with
// public fields (type, list, keys, str, n, i, b). Parsing is handed on to System.Text.Json (JsonDocument).
// As in the library: a missing field reads as null, numbers keep str null, text that is not JSON gives a
// NULL object, AddField appends (it never replaces). str holds a string's text unescaped; ToString()
// prints compact JSON and escapes it again.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public long i;
    public bool useInt;
    public bool b;

    static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip, MaxDepth = 256 };

    public float f { get { return n; } }
    public bool IsArray { get { return type == Type.ARRAY; } }
    public bool IsNull { get { return type == Type.NULL; } }

    public JSONObject() { }

    /// <summary>
    /// maxDepth, storeExcessLevels and strict are ignored in this stub. Nesting deeper than the
    /// fixed MaxDepth of 256 makes the whole text read as NULL, and no BAKED object is ever made,
    /// whereas the library stops at maxDepth and can keep deeper levels as BAKED text. Comments and
    /// trailing commas are also accepted here.
    /// </summary>
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        if (string.IsNullOrWhiteSpace(str)) return;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(str, options)) Load(doc.RootElement);
        }
        catch (JsonException)
        {
            type = Type.NULL; list = null; keys = null;
        }
    }

    public JSONObject(Dictionary<string, string> dic)
    {
        type = Type.OBJECT;
        keys = new List<string>();
        list = new List<JSONObject>();
        foreach (KeyValuePair<string, string> kvp in dic)
        {
            keys.Add(kvp.Key);
            list.Add(StringObject(kvp.Value));
        }
    }

    JSONObject(JsonElement e) { Load(e); }

    void Load(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                keys = new List<string>();
                list = new List<JSONObject>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    keys.Add(p.Name);
                    list.Add(new JSONObject(p.Value));
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JsonElement c in e.EnumerateArray()) list.Add(new JSONObject(c));
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = e.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                double d = e.GetDouble();
                n = (float)d;
                long l;
                useInt = e.TryGetInt64(out l);
                i = useInt ? l : (long)d;
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = e.ValueKind == JsonValueKind.True;
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    static JSONObject StringObject(string val)
    {
        JSONObject o = new JSONObject();
        o.type = Type.STRING;
        o.str = val;
        return o;
    }

    public JSONObject this[string index] { get { return GetField(index); } }

    public JSONObject this[int index]
    {
        get { return list.Count > index ? list[index] : null; }
    }

    public void Add(JSONObject obj)
    {
        if (obj == null) return;
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            if (list == null) list = new List<JSONObject>();
        }
        list.Add(obj);
    }

    public void Add(string str) { Add(StringObject(str)); }

    public void AddField(string name, string val) { AddField(name, StringObject(val)); }

    public void AddField(string name, int val)
    {
        JSONObject o = new JSONObject();
        o.type = Type.NUMBER;
        o.n = val;
        o.i = val;
        o.useInt = true;
        AddField(name, o);
    }

    public void AddField(string name, JSONObject obj)
    {
        if (obj == null) return;
        if (type != Type.OBJECT)
        {
            if (keys == null) keys = new List<string>();
            if (type == Type.ARRAY)
            {
                for (int k = 0; k < list.Count; k++) keys.Add(k.ToString());
            }
            else if (list == null) list = new List<JSONObject>();
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj);
    }

    public JSONObject GetField(string name)
    {
        if (type == Type.OBJECT)
            for (int k = 0; k < keys.Count; k++)
                if (keys[k] == name) return list[k];
        return null;
    }

    public bool HasField(string name)
    {
        return GetField(name) != null;
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    static string Quote(string s)
    {
        return "\"" + JsonEncodedText.Encode(s ?? "", JavaScriptEncoder.UnsafeRelaxedJsonEscaping).ToString() + "\"";
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING:
                sb.Append(Quote(str));
                break;
            case Type.NUMBER:
                sb.Append(useInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString(CultureInfo.InvariantCulture));
                break;
            case Type.BOOL:
                sb.Append(b ? "true" : "false");
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    sb.Append(Quote(keys[k])).Append(':');
                    list[k].Write(sb);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    list[k].Write(sb);
                }
                sb.Append(']');
                break;
            default:
                sb.Append("null");
                break;
        }
    }
}
