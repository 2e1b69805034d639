// Stands in for the app's own class Settings (missing from the first commit): the user's settings (input
// fields, variants, integers, floats by name, in categories), their change and visibility events, and the
// settings screen. The settings live in a JSON file (SettingsPath) read at Awake and written on each accept:
// {"InputFields":[...], "Variants":[...], "Integers":[...], "Floats":[...], "Units":[...], "Categories":[...]}.
using System.Collections.Generic;
using System.IO;
using PELVIREX;
using UnityEngine;
using UnityEngine.Events;

public class Settings : MonoBehaviour
{
    public enum Type { InputField, Variants, Integer, Float }

    public static Settings self;
    public static bool Initialized;

    public string SettingsPath;
    public Dictionary<string, InstanceSet> instances = new Dictionary<string, InstanceSet>();

    static Dictionary<string, SettingObj> objects = new Dictionary<string, SettingObj>();
    static List<SettingsCategory> categories = new List<SettingsCategory>();
    static Dictionary<string, List<UnityAction>> changed = new Dictionary<string, List<UnityAction>>();
    static Dictionary<string, List<UnityAction<bool>>> visibility = new Dictionary<string, List<UnityAction<bool>>>();

    void Awake()
    {
        self = this;
        SettingsPath = Path.Combine(Application.persistentDataPath, "Config", "settings.json");
        Load();
        Initialized = true;
    }

    public static SettingObj GetSettingObj(string name)
    {
        SettingObj o;
        objects.TryGetValue(name, out o);
        return o;
    }

    public static InputFieldObj GetInputFieldObj(string name)
    {
        return GetSettingObj(name) as InputFieldObj;
    }

    public static VariantsObj GetVariantsObj(string name)
    {
        return GetSettingObj(name) as VariantsObj;
    }

    /// <summary>
    /// Adds the input field to the category (at index, or at the end for -1), or replaces the one of that name
    /// when overwrite is set, and saves.
    /// </summary>
    public static void AddInputFieldObj(InputFieldObj obj, string category, bool overwrite = true, int index = -1)
    {
        if (objects.ContainsKey(obj.name) && !overwrite)
            return;
        objects[obj.name] = obj;
        SettingsCategory cat = categories.Find(c => c.categoryName == category);
        if (cat == null)
        {
            cat = new SettingsCategory(category);
            categories.Add(cat);
        }
        if (!cat.list.Exists(o => o.name == obj.name))
        {
            SettingsOrder order = new SettingsOrder(obj.name, Type.InputField);
            if (index < 0 || index > cat.list.Count)
                cat.list.Add(order);
            else
                cat.list.Insert(index, order);
        }
        Save();
    }

    public static void CheckVariantYesNo(string name, UnityAction onYes)
    {
        VariantsObj v = GetVariantsObj(name);
        if (v != null && v.GetCurrentVariant() == "yes")
            onYes();
    }

    public static void AddChangedEventListener(UnityAction listener, string name)
    {
        if (!changed.ContainsKey(name))
            changed[name] = new List<UnityAction>();
        changed[name].Add(listener);
    }

    public static void RemoveChangedEventListener(UnityAction listener, string name)
    {
        if (changed.ContainsKey(name))
            changed[name].Remove(listener);
    }

    public static void AddVisibilityChangeEventListener(UnityAction<bool> listener, string name)
    {
        if (!visibility.ContainsKey(name))
            visibility[name] = new List<UnityAction<bool>>();
        visibility[name].Add(listener);
    }

    public static void RemoveVisibilityChangeEventListener(UnityAction<bool> listener, string name)
    {
        if (visibility.ContainsKey(name))
            visibility[name].Remove(listener);
    }

    public static void ShowCategory(string category)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// A row is about to change to value: apply writes it (then calls ValueChanged).
    /// </summary>
    public void BeforeValueChanged(string key, object value, VoidMethod apply)
    {
        apply();
    }

    public void ValueChanged(string key)
    {
        if (changed.ContainsKey(key))
            foreach (UnityAction l in changed[key].ToArray())
                l();
    }

    public void ValueAccepted(string key)
    {
        Save();
    }

    public void VisibilityChanged(string key, bool visible)
    {
        if (visibility.ContainsKey(key))
            foreach (UnityAction<bool> l in visibility[key].ToArray())
                l(visible);
    }

    public void SetCustomCategory(GameObject category)
    {
        throw new System.NotImplementedException();
    }

    static void Load()
    {
        objects.Clear();
        categories.Clear();
        if (!File.Exists(self.SettingsPath))
            return;
        JSONObject json = new JSONObject(File.ReadAllText(self.SettingsPath));
        foreach (JSONObject o in Items(json, "InputFields")) Put(new InputFieldObj(o.ToString()));
        foreach (JSONObject o in Items(json, "Variants")) Put(new VariantsObj(o.ToString()));
        foreach (JSONObject o in Items(json, "Integers")) Put(new IntegerObj(o.ToString()));
        foreach (JSONObject o in Items(json, "Floats")) Put(new FloatObj(o.ToString()));
        foreach (JSONObject o in Items(json, "Units")) Put(new UnitObj(o.ToString()));
        foreach (JSONObject o in Items(json, "Categories")) categories.Add(new SettingsCategory(o));
    }

    static List<JSONObject> Items(JSONObject json, string field)
    {
        if (json.HasField(field) && json[field].list != null)
            return json[field].list;
        return new List<JSONObject>();
    }

    static void Put(SettingObj o)
    {
        objects[o.name] = o;
    }

    static void Save()
    {
        Dictionary<string, List<string>> parts = new Dictionary<string, List<string>>();
        foreach (string f in new string[] { "InputFields", "Variants", "Integers", "Floats", "Units", "Categories" })
            parts[f] = new List<string>();
        foreach (SettingObj o in objects.Values)
        {
            string f = o is InputFieldObj ? "InputFields" : o is VariantsObj ? "Variants" : o is IntegerObj ? "Integers" : o is UnitObj ? "Units" : "Floats";
            parts[f].Add(o.GetJson());
        }
        foreach (SettingsCategory c in categories)
            parts["Categories"].Add(c.GetJsonString().ToString());
        List<string> fields = new List<string>();
        foreach (KeyValuePair<string, List<string>> p in parts)
            fields.Add("\"" + p.Key + "\":[" + string.Join(",", p.Value) + "]");
        Directory.CreateDirectory(Path.GetDirectoryName(self.SettingsPath));
        File.WriteAllText(self.SettingsPath, "{" + string.Join(",", fields) + "}");
    }
}
