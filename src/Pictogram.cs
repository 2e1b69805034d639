/*
 * One pictogram of the catalogue tree, read from an AppStruct "Pictograms" entry (id, type, name,
 * image, parents, children) and written back by GetJson. Its names per language are in
 * Data.pLanguage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELVIREX;

[Serializable]
public class Pictogram : IInitData, IPictogramElement
{
    public int id;
    public int type;
    public string name;
    /// <summary>
    /// Image file name without extension, or null.
    /// </summary>
    public string image;
    /// <summary>
    /// Id of the descendant whose image stands in when this pictogram has none (-1: none).
    /// </summary>
    public int AltImagePic = -1;
    /// <summary>
    /// False when the user hid the pictogram (UserConfig.LoadVisibles).
    /// </summary>
    public bool visible = true;
    public List<int> Parents = new List<int>();
    public List<int> Children = new List<int>();
    public Dictionary<int, int> Suggestions = new Dictionary<int, int>();

    public Pictogram(JSONObject json)
    {
        id = Int(json["id"]);
        if (json["type"] != null)
            type = Int(json["type"]);
        if (json["name"] != null)
            name = json["name"].str;
        if (json["image"] != null && !string.IsNullOrEmpty(json["image"].str))
            image = Path.GetFileNameWithoutExtension(json["image"].str);
        if (json["parents"] != null && json["parents"].list != null)
            foreach (JSONObject o in json["parents"].list)
                Parents.Add(Int(o));
        if (json["children"] != null && json["children"].list != null)
            foreach (JSONObject o in json["children"].list)
                Children.Add(Int(o));
    }

    static int Int(JSONObject o)
    {
        return o.str != null ? int.Parse(o.str) : (int)o.n;
    }

    /// <summary>
    /// Own image, else the image of AltImagePic, else null.
    /// </summary>
    public string GetImage()
    {
        if (!string.IsNullOrEmpty(image))
            return image;
        if (AltImagePic != -1 && AltImagePic != id && Data.pictograms.ContainsKey(AltImagePic))
            return Data.pictograms[AltImagePic].GetImage();
        return null;
    }

    /// <summary>
    /// Own name if set, else the name in the current pictogram language.
    /// </summary>
    public string GetName()
    {
        if (!string.IsNullOrEmpty(name))
            return name;
        PicLanguage lang;
        string n;
        if (Data.pLanguage.TryGetValue(Data.CurrentLang, out lang) && lang.Names.TryGetValue(id, out n))
            return n;
        return "";
    }

    public void SetName(string name)
    {
        this.name = name;
    }

    public bool IsCustom()
    {
        return Data.customData.customPictograms.ContainsKey(id);
    }

    public int GetID()
    {
        return id;
    }

    public bool IsPictogram()
    {
        return true;
    }

    public int GetPictogramID()
    {
        return id;
    }

    public int GetReferenceID()
    {
        return -1;
    }

    /// <summary>
    /// The pictogram in the layout the constructor reads (id as a number). Both callers pass (true, true).
    /// </summary>
    public JSONObject GetJson(bool arg1, bool arg2)
    {
        return new JSONObject(string.Format("{{\"id\":{0},\"type\":{1},\"name\":{2},\"image\":{3},\"parents\":[{4}],\"children\":[{5}]}}",
            id, type, Quote(name), Quote(image), string.Join(",", Parents), string.Join(",", Children)));
    }

    static string Quote(string s)
    {
        return s == null ? "\"\"" : "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }

    public void AddParent(int parentID)
    {
        if (!Parents.Contains(parentID))
            Parents.Add(parentID);
    }

    /// <summary>
    /// A new own pictogram under this one; returns its id.
    /// </summary>
    public int AddNewChild()
    {
        return AddNewChild(new JSONObject("{\"id\":0}"), null, false);
    }

    /// <summary>
    /// A new own pictogram under this one, read from json (a package's GetJson) with a new id and no children.
    /// </summary>
    public int AddNewChild(JSONObject json, object arg2, bool arg3)
    {
        Pictogram p = new Pictogram(json);
        p.id = 1000000;
        foreach (int k in Data.customData.customPictograms.Keys)
            p.id = Math.Max(p.id, k + 1);
        while (Data.pictograms.ContainsKey(p.id))
            p.id++;
        p.Parents = new List<int> { id };
        p.Children = new List<int>();
        Data.ConnectPictogram(p);
        return p.id;
    }

    /// <summary>
    /// Unlinks this pictogram from its parents and drops it, with the children it alone holds.
    /// </summary>
    public void RemovePictogram()
    {
        Pictogram other;
        foreach (int c in Children.ToArray())
            if (Data.pictograms.TryGetValue(c, out other) && other.Parents.Remove(id) && other.Parents.Count == 0)
                other.RemovePictogram();
        foreach (int p in Parents)
            if (Data.pictograms.TryGetValue(p, out other))
                other.Children.Remove(id);
        Data.pictograms.Remove(id);
        Data.customData.customPictograms.Remove(id);
    }

    /// <summary>
    /// Adds a copy (type, name, image) into the container; withContent copies the children into the copy too.
    /// </summary>
    public void DuplicatePictogram(int containerID, bool withContent = true)
    {
        int copyID = Data.AddPictogram(containerID);
        if (copyID == int.MaxValue)
            return;
        Pictogram copy = Data.pictograms[copyID];
        copy.type = type;
        copy.name = GetName();
        copy.image = image;
        copy.AltImagePic = AltImagePic;
        if (withContent)
            foreach (int c in new List<int>(Children))
                if (c != copyID && Data.pictograms.ContainsKey(c))
                    Data.pictograms[c].DuplicatePictogram(copyID);
        Data.Save();
    }

    /// <summary>
    /// The children, as objects for a grid.
    /// </summary>
    public List<object> GetChildrenInits(bool onlyVisible)
    {
        List<object> list = new List<object>();
        foreach (int c in Children)
            if (Data.pictograms.ContainsKey(c))
                list.Add(Data.pictograms[c]);
        return list;
    }

    /// <summary>
    /// Size in bytes of the smallest stored image file (0 if none).
    /// </summary>
    public int GetSmllstImgSize()
    {
        return FileSize(ImageUtility.GetBestImagePath(GetImage(), ImageUtility.ImageSize._50));
    }

    /// <summary>
    /// Size in bytes of the biggest stored image file (0 if none).
    /// </summary>
    public int GetBgstImgSize()
    {
        return FileSize(ImageUtility.GetBestImagePath(GetImage(), ImageUtility.ImageSize._1000));
    }

    static int FileSize(string path)
    {
        return path != null && File.Exists(path) ? (int)new FileInfo(path).Length : 0;
    }
}
