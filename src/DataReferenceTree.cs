/*
 * One view ("book"): a tree of references to pictograms keyed by reference id, stored as JSON in
 * persistentDataPath/Views/<ID>.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using PELVIREX;

public class DataReferenceTree
{
    /// <summary>
    /// Folder under persistentDataPath; CustomData.Load reads the same folder and takes each file
    /// name as a view's ID.
    /// </summary>
    public const string ViewsFolder = "Views";

    public string ID;
    public string Name;
    public string Category;
    /// <summary>
    /// Keyed by each reference's own id; the children lists hold such reference ids, not pictogram
    /// ids.
    /// </summary>
    public Dictionary<int, PictogramReference> references = new Dictionary<int, PictogramReference>();

    public DataReferenceTree()
    {
    }

    public DataReferenceTree(JSONObject json)
    {
        if (json["id"] != null) ID = json["id"].str;
        if (json["name"] != null) Name = json["name"].str;
        if (json["category"] != null) Category = json["category"].str;
        if (json["references"] != null && json["references"].list != null)
            foreach (JSONObject r in json["references"].list)
            {
                PictogramReference reference = JsonUtility.FromJson<PictogramReference>(r.ToString());
                // A later reference with the same id replaces an earlier one.
                references[reference.id] = reference;
            }
    }

    /// <summary>Drops references to pictograms that are not loaded, and their ids from the children lists.</summary>
    public void ClearMissings()
    {
        // Ids are gathered first because a dictionary cannot be changed while it is being
        // enumerated.
        List<int> missing = new List<int>();
        foreach (KeyValuePair<int, PictogramReference> r in references)
            if (!Data.pictograms.ContainsKey(r.Value.pictogramID))
                missing.Add(r.Key);
        foreach (int id in missing)
            references.Remove(id);
        // Example: references 1 (children 2 and 3), 2 and 3, where 3 points to an unloaded
        // pictogram; 3 is removed, and 1 keeps only child 2.
        foreach (PictogramReference r in references.Values)
            r.Children.RemoveAll(c => !references.ContainsKey(c));
    }

    /// <summary>withID adds the view's own id (the package form, Data.cs:966, leaves it out).</summary>
    public JSONObject GetJson(bool withID)
    {
        JSONObject json = new JSONObject();
        if (withID) json.AddField("id", ID);
        json.AddField("name", Name);
        json.AddField("category", Category);
        JSONObject refs = new JSONObject();
        foreach (PictogramReference r in references.Values)
            refs.Add(new JSONObject(JsonUtility.ToJson(r)));
        json.AddField("references", refs);
        return json;
    }

    public void Save()
    {
        string dir = Path.Combine(Application.persistentDataPath, ViewsFolder);
        // Creates the folder when it is missing; the file is named by ID, matching what
        // CustomData.Load expects.
        Directory.CreateDirectory(dir);
        IO.SaveToFile(Path.Combine(dir, ID), GetJson(true).ToString());
    }

    public long GetSize()
    {
        // Measures the form without the id, as it goes into a package.
        return Encoding.UTF8.GetByteCount(GetJson(false).ToString());
    }
}
