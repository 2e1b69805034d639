/*
 * The user's settings (input fields, variants, integers and floats by name, in categories), their
 * change and visibility events, and the settings screen. They live in a JSON file (SettingsPath),
 * read at Awake and written on each accept.
 */
using System.Collections.Generic;
using System.IO;
using PELVIREX;
using UnityEngine;
using UnityEngine.Events;

public class Settings : MonoBehaviour
{
    public enum Type { InputField, Variants, Integer, Float }

    /// <summary>
    /// Set in Awake, and read by ShowCategory, Load and Save, so those need Awake to have run.
    /// </summary>
    public static Settings self;
    /// <summary>
    /// This becomes true only after loading and building the screen have both finished.
    /// </summary>
    public static bool Initialized;

    public string SettingsPath;
    /// <summary>
    /// The rows on screen, keyed by setting name; OK and Cancel walk this.
    /// </summary>
    public Dictionary<string, ISetMenuElement> instances = new Dictionary<string, ISetMenuElement>();
    public Transform catBtnsParent, catPanelsParent;
    public GameObject catBtnPrefab, catPanelPrefab, inputFieldPrefab, sliderPrefab, dropdownPrefab, switchPrefab;
    public Color selectedColor = new Color(0.2f, 0.5f, 0.9f), normalColor = Color.white;
    Dictionary<string, CatBtn> catBtns = new Dictionary<string, CatBtn>();
    Dictionary<string, CatPanel> catPanels = new Dictionary<string, CatPanel>();

    /// <summary>
    /// Holds one setting per name, and a later Put of the same name replaces the earlier one.
    /// </summary>
    static Dictionary<string, SettingObj> objects = new Dictionary<string, SettingObj>();
    /// <summary>
    /// Sets the order of the categories, and, within each, the order of its setting names; the row
    /// and button order follow this list.
    /// </summary>
    static List<SettingsCategory> categories = new List<SettingsCategory>();
    static Dictionary<string, List<UnityAction>> changed = new Dictionary<string, List<UnityAction>>();
    static Dictionary<string, List<UnityAction<bool>>> visibility = new Dictionary<string, List<UnityAction<bool>>>();

    void Awake()
    {
        self = this;
        // The path is set before Load, because Load and Save both read self.SettingsPath.
        SettingsPath = Path.Combine(Application.persistentDataPath, "Config", "settings.json");
        Load();
        BuildScreen();
        Initialized = true;
    }

    public static SettingObj GetSettingObj(string name)
    {
        SettingObj o;
        // An unknown name gives null, and the typed getters then also give null.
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
        // With overwrite off, an existing setting of that name is kept and nothing is saved.
        if (objects.ContainsKey(obj.name) && !overwrite)
            return;
        objects[obj.name] = obj;
        SettingsCategory cat = categories.Find(c => c.categoryName == category);
        if (cat == null)
        {
            cat = new SettingsCategory(category);
            categories.Add(cat);
        }
        // A name already listed in the category keeps its place even when its object is replaced.
        if (!cat.list.Exists(o => o.name == obj.name))
        {
            SettingsOrder order = new SettingsOrder(obj.name, Type.InputField);
            // An index past the end appends; for example, with 3 entries, index 5 and index 3 both
            // put the name last.
            if (index < 0 || index > cat.list.Count)
                cat.list.Add(order);
            else
                cat.list.Insert(index, order);
        }
        // Each add rewrites the whole file.
        Save();
    }

    public static void CheckVariantYesNo(string name, UnityAction onYes)
    {
        VariantsObj v = GetVariantsObj(name);
        // Only the value "yes" runs onYes; a missing setting does nothing.
        if (v != null && v.GetCurrentVariant() == "yes")
            onYes();
    }

    public static void AddChangedEventListener(UnityAction listener, string name)
    {
        // The listener list for a name is made on its first listener.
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

    /// <summary>Shows that category's panel (scrolled to the top), hides the others, highlights its button.</summary>
    public static void ShowCategory(string category)
    {
        // A category with no panel hides every panel.
        foreach (KeyValuePair<string, CatPanel> p in self.catPanels)
        {
            bool on = p.Key == category;
            p.Value.gameObject.SetActive(on);
            // The colours are inverted for the chosen button: it gets the selected fill with
            // normal-coloured text.
            self.catBtns[p.Key].SetImageColor(on ? self.selectedColor : self.normalColor);
            self.catBtns[p.Key].SetTextColor(on ? self.normalColor : self.selectedColor);
            if (on && p.Value.scrollbar != null)
                p.Value.scrollbar.value = 1f;
        }
    }

    /// <summary>
    /// A row is about to change to value: apply writes it (then calls ValueChanged).
    /// </summary>
    public void BeforeValueChanged(string key, object value, VoidMethod apply)
    {
        // Nothing is checked before the change; apply runs at once.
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
        // This saves every setting, not only the one named by key.
        Save();
    }

    public void VisibilityChanged(string key, bool visible)
    {
        if (visibility.ContainsKey(key))
            foreach (UnityAction<bool> l in visibility[key].ToArray())
                l(visible);
    }

    /// <summary>A hand-made panel becomes a category of its own, with a button named after it.</summary>
    public void SetCustomCategory(GameObject category)
    {
        // The GameObject's name becomes the category key and the button label.
        AddCategory(category.name, category.GetComponent<CatPanel>());
    }

    /// <summary>OK: every row keeps its value (a changed one is stored).</summary>
    public void OK()
    {
        // The values are copied, so a row may change instances while it is accepting.
        foreach (ISetMenuElement row in new List<ISetMenuElement>(instances.Values))
            row.Accept();
    }

    /// <summary>Cancel: every row goes back to the value it had when last accepted.</summary>
    public void Cancel()
    {
        foreach (ISetMenuElement row in new List<ISetMenuElement>(instances.Values))
            row.Cancel();
    }

    /// <summary>A category button and panel per category except "hidden", a row per setting by its kind.</summary>
    void BuildScreen()
    {
        foreach (SettingsCategory c in categories)
            if (c.categoryName != "hidden")
            {
                CatPanel panel = Instantiate(catPanelPrefab, catPanelsParent).GetComponent<CatPanel>();
                panel.name = c.categoryName + "Panel";
                AddCategory(c.categoryName, panel);
                foreach (SettingsOrder o in c.list)
                    AddRow(GetSettingObj(o.name), panel.listPanel);
            }
        // Only the first key the dictionary yields is shown, and the loop breaks after it.
        foreach (string c in catPanels.Keys)
        {
            ShowCategory(c);
            break;
        }
    }

    void AddCategory(string category, CatPanel panel)
    {
        CatBtn btn = Instantiate(catBtnPrefab, catBtnsParent).GetComponent<CatBtn>();
        btn.name = "cat_" + category;
        btn.Init(category);
        catBtns[category] = btn;
        catPanels[category] = panel;
    }

    void AddRow(SettingObj o, Transform parent)
    {
        if (o == null)
            return;
        InstanceSet row;
        if (o is InputFieldObj)
        {
            InputFieldSet r = Instantiate(inputFieldPrefab, parent).GetComponent<InputFieldSet>();
            r.Init((InputFieldObj)o, this);
            row = r;
        }
        else if (o is VariantsObj)
        {
            VariantsObj v = (VariantsObj)o;
            // A yes/no variant gets the switch prefab instead of the dropdown; both are driven by
            // DropdownSet.
            bool yesNo = v.variants.Count == 2 && v.variants.Contains("yes") && v.variants.Contains("no");
            DropdownSet r = Instantiate(yesNo ? switchPrefab : dropdownPrefab, parent).GetComponent<DropdownSet>();
            r.Init(v, this);
            row = r;
        }
        else
        {
            SliderSet r = Instantiate(sliderPrefab, parent).GetComponent<SliderSet>();
            // UnitObj is tested before FloatObj, and anything that is neither is taken as an
            // IntegerObj.
            if (o is UnitObj) r.Init((UnitObj)o, this);
            else if (o is FloatObj) r.Init((FloatObj)o, this);
            else r.Init((IntegerObj)o, this);
            row = r;
        }
        row.name = o.name;
        instances[o.name] = (ISetMenuElement)row;
    }

    static void Load()
    {
        // Clearing first means a repeated Load starts again from the built-in defaults.
        objects.Clear();
        categories.Clear();
        Default("switch", new VariantsObj("switch_mode", new List<string> { "yes", "no" }, 1));
        // The trailing "switch_mode", "yes" ties this setting, like the width and colour settings,
        // to the switch mode setting.
        Default("switch", new FloatObj("switch_time", 1f, 5f, 2f, "0.0", "switch_mode", "yes"));
        Default("switch", new VariantsObj("switch_width", new List<string> { "thin", "medium", "thick" }, 0, "switch_mode", "yes"));
        Default("switch", new VariantsObj("switch_color", new List<string> { "red", "green", "white" }, 0, "switch_mode", "yes"));
        Default("appearance", new VariantsObj("colorCode", new List<string> { "simpleColors", "extendedColors" }, 0));
        Default("sound", new VariantsObj("clickSound", new List<string> { "yes", "no" }, 1));
        Default("security", new InputFieldObj("password", "", InputFieldObj.InputFieldType.Password));
        // Without a file, only the defaults exist.
        if (!File.Exists(self.SettingsPath))
            return;
        JSONObject json = new JSONObject(File.ReadAllText(self.SettingsPath));
        // The file's entries replace the defaults by name through Put.
        foreach (JSONObject o in Items(json, "InputFields")) Put(new InputFieldObj(o.ToString()));
        foreach (JSONObject o in Items(json, "Variants")) Put(new VariantsObj(o.ToString()));
        foreach (JSONObject o in Items(json, "Integers")) Put(new IntegerObj(o.ToString()));
        foreach (JSONObject o in Items(json, "Floats")) Put(new FloatObj(o.ToString()));
        foreach (JSONObject o in Items(json, "Units")) Put(new UnitObj(o.ToString()));
        foreach (JSONObject o in Items(json, "Categories"))
        {
            SettingsCategory c = new SettingsCategory(o);
            // A category from the file replaces the default category of that name whole, so the
            // file's order wins; a default that the file's list leaves out keeps its object but
            // gets no row.
            categories.RemoveAll(d => d.categoryName == c.categoryName);
            categories.Add(c);
        }
    }

    /// <summary>A built-in setting the code reads and nothing creates; the file's entry of that name replaces it.</summary>
    static void Default(string category, SettingObj o)
    {
        Put(o);
        SettingsCategory cat = categories.Find(c => c.categoryName == category);
        if (cat == null)
            categories.Add(cat = new SettingsCategory(category));
        // Each call appends; Load clears the list first, so the defaults are not duplicated.
        cat.list.Add(new SettingsOrder(o.name, o.type));
    }

    static List<JSONObject> Items(JSONObject json, string field)
    {
        // A missing field, or one that is not an array, gives an empty list.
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
        // All six arrays are written, even empty ones, for example "Units":[].
        foreach (string f in new string[] { "InputFields", "Variants", "Integers", "Floats", "Units", "Categories" })
            parts[f] = new List<string>();
        foreach (SettingObj o in objects.Values)
        {
            // Anything that is not an input field, variants, integer or unit setting is stored
            // under Floats.
            string f = o is InputFieldObj ? "InputFields" : o is VariantsObj ? "Variants" : o is IntegerObj ? "Integers" : o is UnitObj ? "Units" : "Floats";
            parts[f].Add(o.GetJson());
        }
        foreach (SettingsCategory c in categories)
            parts["Categories"].Add(c.GetJsonString().ToString());
        List<string> fields = new List<string>();
        foreach (KeyValuePair<string, List<string>> p in parts)
            fields.Add("\"" + p.Key + "\":[" + string.Join(",", p.Value) + "]");
        // The Config folder is created first, because WriteAllText fails when the folder does not
        // exist yet, as on a first run.
        Directory.CreateDirectory(Path.GetDirectoryName(self.SettingsPath));
        File.WriteAllText(self.SettingsPath, "{" + string.Join(",", fields) + "}");
    }
}
