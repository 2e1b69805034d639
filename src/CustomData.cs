/*
 * The user's own pictograms, changes to standard ones and views ("books"), kept in
 * persistentDataPath/CustomAppStruct and persistentDataPath/Views/<ID>.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class CustomData
{
    /// <summary>
    /// Own pictograms by id; Load fills it and SaveNow writes all of it back.
    /// </summary>
    public Dictionary<int, Pictogram> customPictograms = new Dictionary<int, Pictogram>();
    public Dictionary<string, DataReferenceTree> views = new Dictionary<string, DataReferenceTree>();
    /// <summary>
    /// Distinct category names in the order first seen; AddViewCategory keeps them unique.
    /// </summary>
    List<string> viewCategories = new List<string>();
    /// <summary>Files and folders under persistentDataPath that a backup holds.</summary>
    public string[] AllParts;

    string path;
    string currentView;
    /// <summary>
    /// Saved changes to standard pictograms as read by Load; CombineWithChanges and SetCustomOrder
    /// apply them.
    /// </summary>
    List<JSONObject> changes = new List<JSONObject>();
    /// <summary>Children (joined) and image of each standard pictogram as the server sent them.</summary>
    Dictionary<int, string[]> standard = new Dictionary<int, string[]>();

    public string CurrentView
    {
        get { return currentView; }
    }

    public CustomData(string path)
    {
        // The field holds the absolute path from here on, while AllParts keeps the relative name
        // passed in, as the backup lists its parts relative to persistentDataPath.
        this.path = Path.Combine(Application.persistentDataPath, path);
        AllParts = new string[] { path, "CustomImages", "Audios", DataReferenceTree.ViewsFolder, "CommunicationTables", "UserConfig", "GridsConfig", "Config" };
    }

    /// <summary>Reads the file (own pictograms, changes to standard ones, view categories, current view) and the views.</summary>
    public void Load()
    {
        // Clearing first lets Load run again without keeping entries from an earlier read.
        customPictograms.Clear();
        views.Clear();
        viewCategories.Clear();
        JSONObject json = new JSONObject(PELVIREX.IO.ReadFromFile(path));
        foreach (JSONObject o in Items(json, "Pictograms"))
        {
            Pictogram p = new Pictogram(o);
            customPictograms[p.id] = p;
        }
        changes = Items(json, "Changes");
        foreach (JSONObject o in Items(json, "ViewCategories"))
            AddViewCategory(o.str);
        // Each file in the Views folder is one view; its file name becomes its ID, which matches
        // where DataReferenceTree.Save writes it.
        string dir = Path.Combine(Application.persistentDataPath, DataReferenceTree.ViewsFolder);
        if (Directory.Exists(dir))
            foreach (string f in Directory.GetFiles(dir))
            {
                DataReferenceTree drt = new DataReferenceTree(new JSONObject(File.ReadAllText(f)));
                drt.ID = Path.GetFileName(f);
                views[drt.ID] = drt;
                AddViewCategory(drt.Category);
            }
        // A saved current view that names no loaded view, including the empty string SaveNow
        // writes when there is none, becomes null.
        currentView = json["CurrentView"] != null && views.ContainsKey(json["CurrentView"].str) ? json["CurrentView"].str : null;
    }

    static List<JSONObject> Items(JSONObject json, string field)
    {
        // A missing field, or one that is not an array, gives an empty list, so the loops in Load
        // need no null checks.
        return json[field] != null && json[field].list != null ? json[field].list : new List<JSONObject>();
    }

    /// <summary>Notes the standard pictograms as the server sent them, then links the own pictograms into the tree.</summary>
    public void MergeCustomData()
    {
        // This snapshot must be taken before CombineWithChanges and SetCustomOrder alter the
        // pictograms, since SaveNow writes only what differs from it; taken after them, the user's
        // changes would count as standard and be lost on the next save.
        standard.Clear();
        foreach (Pictogram p in Data.pictograms.Values)
            standard[p.id] = new string[] { string.Join(",", p.Children), p.image };
        // Iterates a copy, so the dictionary can change while pictograms are being connected.
        foreach (Pictogram p in customPictograms.Values.ToList())
        {
            // Links to ids that are neither standard nor own are dropped before ConnectPictogram
            // links the rest.
            p.Parents.RemoveAll(id => !Data.pictograms.ContainsKey(id) && !customPictograms.ContainsKey(id));
            p.Children.RemoveAll(id => !Data.pictograms.ContainsKey(id) && !customPictograms.ContainsKey(id));
            Data.ConnectPictogram(p);
        }
    }

    /// <summary>The user's own names and images of standard pictograms.</summary>
    public void CombineWithChanges()
    {
        Pictogram p;
        foreach (JSONObject c in changes)
            if (Data.pictograms.TryGetValue((int)c["id"].n, out p))
            {
                if (c["name"] != null) p.SetName(c["name"].str);
                // An empty image means the user cleared it; it is the form SaveNow writes for a
                // null image.
                if (c["image"] != null) p.image = c["image"].str == "" ? null : c["image"].str;
            }
    }

    /// <summary>The user's order of children; children the server added since come after.</summary>
    public void SetCustomOrder()
    {
        Pictogram p;
        foreach (JSONObject c in changes)
            if (c["children"] != null && Data.pictograms.TryGetValue((int)c["id"].n, out p))
            {
                // Example: saved order [3, 1, 5] with current children [1, 2, 3]; 5 is gone, so
                // order is [3, 1], and the unlisted 2 is appended, giving [3, 1, 2].
                List<int> order = c["children"].list.Select(o => (int)o.n).Where(p.Children.Contains).ToList();
                p.Children = order.Concat(p.Children.Except(order)).ToList();
            }
    }

    /// <summary>Drops links to pictograms that are gone.</summary>
    public void PrepareStandard()
    {
        foreach (Pictogram p in Data.pictograms.Values)
        {
            p.Children.RemoveAll(id => !Data.pictograms.ContainsKey(id));
            p.Parents.RemoveAll(id => !Data.pictograms.ContainsKey(id));
        }
    }

    public void ClearMissingsInViews()
    {
        foreach (DataReferenceTree drt in views.Values)
            drt.ClearMissings();
    }

    /// <summary>Drops the own pictograms and views and deletes their files (the first five AllParts).</summary>
    public void ClearCustoms()
    {
        // Iterates a copy, so the dictionary can change while pictograms are removed.
        foreach (Pictogram p in customPictograms.Values.ToList())
            p.RemovePictogram();
        customPictograms.Clear();
        changes.Clear();
        views.Clear();
        viewCategories.Clear();
        currentView = null;
        // The first five parts are the data file, CustomImages, Audios, Views and
        // CommunicationTables; UserConfig, GridsConfig and Config are kept.
        PELVIREX.IO.Remove(AllParts.Take(5).Select(p => Path.Combine(Application.persistentDataPath, p)).ToList());
    }

    /// <summary>Writes the own pictograms, what differs in the standard ones, the view categories and current view;
    /// each view goes to its own file.</summary>
    public void SaveNow()
    {
        JSONObject json = new JSONObject("{}");
        // Each own pictogram is written whole by its GetJson, and the results are joined into one
        // array text.
        json.AddField("Pictograms", new JSONObject("[" + string.Join(",", customPictograms.Values.Select(p => p.GetJson(true, true).ToString())) + "]"));
        JSONObject list = new JSONObject("[]");
        string[] was;
        foreach (Pictogram p in Data.pictograms.Values)
            if (!p.IsCustom() && standard.TryGetValue(p.id, out was))
            {
                JSONObject c = new JSONObject("{}");
                // A name is written whenever one is set, whether or not it differs from the
                // server's.
                if (p.name != null) c.AddField("name", p.name);
                // A null image is written as an empty string, which CombineWithChanges reads back
                // as null.
                if (p.image != was[1]) c.AddField("image", p.image ?? "");
                // Comparing the joined ids catches reordering as well: [1, 2] and [2, 1] give
                // "1,2" and "2,1".
                if (string.Join(",", p.Children) != was[0]) c.AddField("children", new JSONObject("[" + string.Join(",", p.Children) + "]"));
                // The id is added only after this test, so it never makes an unchanged pictogram
                // count as changed.
                if (c.list.Count == 0) continue;
                c.AddField("id", p.id);
                list.Add(c);
            }
        json.AddField("Changes", list);
        list = new JSONObject("[]");
        foreach (string cat in viewCategories)
            list.Add(cat);
        json.AddField("ViewCategories", list);
        json.AddField("CurrentView", currentView ?? "");
        // Views are not part of this file; each one is written to its own file below.
        PELVIREX.IO.SaveToFile(path, json.ToString());
        foreach (DataReferenceTree drt in views.Values)
            drt.Save();
    }

    public DataReferenceTree AddNewView(JSONObject json, string structName, string categoryName, bool save)
    {
        DataReferenceTree drt = new DataReferenceTree(json);
        // A fresh unique ID replaces any id the JSON carried, so an added view never takes over an
        // existing view's file.
        drt.ID = CommonManager.GetUniqueString();
        drt.Name = structName;
        drt.Category = categoryName;
        AddViewCategory(categoryName);
        views.Add(drt.ID, drt);
        // Without save the view exists only in memory until SaveNow or its own Save writes it.
        if (save)
            drt.Save();
        return drt;
    }

    /// <summary>
    /// Unlike AddNewView this never writes the file; the view is kept in memory until SaveNow or
    /// its Save runs.
    /// </summary>
    public DataReferenceTree AddView(string viewName, string categoryName)
    {
        DataReferenceTree drt = new DataReferenceTree();
        drt.ID = CommonManager.GetUniqueString();
        drt.Name = viewName;
        drt.Category = categoryName;
        AddViewCategory(categoryName);
        views.Add(drt.ID, drt);
        return drt;
    }

    public bool RemoveView(string viewID)
    {
        if (currentView == viewID)
            currentView = null;
        // The file is deleted even for an ID not in views; the result tells only whether the
        // dictionary held it, and the view's category stays listed.
        PELVIREX.IO.Remove(new List<string> { Path.Combine(Application.persistentDataPath, DataReferenceTree.ViewsFolder, viewID) });
        return views.Remove(viewID);
    }

    public List<string> GetViewsIDs()
    {
        return views.Keys.ToList();
    }

    public List<string> GetViewsCategories()
    {
        // A copy, so callers can change it without touching the categories kept here.
        return new List<string>(viewCategories);
    }

    public DataReferenceTree SetView(string viewID)
    {
        // An unknown ID leaves the current view as it was.
        if (!views.ContainsKey(viewID))
            return null;
        currentView = viewID;
        return views[viewID];
    }

    public DataReferenceTree GetCurrentView()
    {
        if (currentView != null && views.ContainsKey(currentView))
            return views[currentView];
        return null;
    }

    public bool ContainsView(string viewID)
    {
        return views.ContainsKey(viewID);
    }

    public bool ContainsViewCategory(string categoryName)
    {
        return viewCategories.Contains(categoryName);
    }

    public void AddViewCategory(string categoryName)
    {
        if (!viewCategories.Contains(categoryName))
            viewCategories.Add(categoryName);
    }

    public void RemoveViewCategory(string categoryName)
    {
        // Views still in this category keep it as their Category; only the list entry goes.
        viewCategories.Remove(categoryName);
    }

    public void MoveViewToCategory(string viewID, string categoryName)
    {
        AddViewCategory(categoryName);
        // An unknown ID throws KeyNotFoundException; the view's file is rewritten at once, and the
        // old category stays listed.
        views[viewID].Category = categoryName;
        views[viewID].Save();
    }
}
