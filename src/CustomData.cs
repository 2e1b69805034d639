// Stands in for the app's own CustomData (missing from the first commit): the user's own pictograms and views ("books").
// Callers: Data.cs (facade), View_Backups.cs (AllParts), View_NewPictogramType.cs, View_Login.cs, Resources_Mine.cs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class CustomData
{
    public Dictionary<int, Pictogram> customPictograms = new Dictionary<int, Pictogram>();
    public Dictionary<string, DataReferenceTree> views = new Dictionary<string, DataReferenceTree>();
    List<string> viewCategories = new List<string>();
    /// <summary>Files and folders under persistentDataPath that a backup holds.</summary>
    public string[] AllParts;

    string path;
    string currentView;

    public string CurrentView
    {
        get { return currentView; }
    }

    public CustomData(string path)
    {
        this.path = Path.Combine(Application.persistentDataPath, path);
        AllParts = new string[] { path, "CustomImages", "Audios", DataReferenceTree.ViewsFolder };
    }

    public void Load()
    {
        throw new System.NotImplementedException();
    }

    public void MergeCustomData()
    {
        throw new System.NotImplementedException();
    }

    public void CombineWithChanges()
    {
        throw new System.NotImplementedException();
    }

    public void SetCustomOrder()
    {
        throw new System.NotImplementedException();
    }

    public void PrepareStandard()
    {
        throw new System.NotImplementedException();
    }

    public void ClearMissingsInViews()
    {
        foreach (DataReferenceTree drt in views.Values)
            drt.ClearMissings();
    }

    public void ClearCustoms()
    {
        throw new System.NotImplementedException();
    }

    public void SaveNow()
    {
        throw new System.NotImplementedException();
    }

    public DataReferenceTree AddNewView(JSONObject json, string structName, string categoryName, bool save)
    {
        DataReferenceTree drt = new DataReferenceTree(json);
        drt.ID = CommonManager.GetUniqueString();
        drt.Name = structName;
        drt.Category = categoryName;
        AddViewCategory(categoryName);
        views.Add(drt.ID, drt);
        if (save)
            drt.Save();
        return drt;
    }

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
        return views.Remove(viewID);
    }

    public List<string> GetViewsIDs()
    {
        return views.Keys.ToList();
    }

    public List<string> GetViewsCategories()
    {
        return new List<string>(viewCategories);
    }

    public DataReferenceTree SetView(string viewID)
    {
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
        viewCategories.Remove(categoryName);
    }

    public void MoveViewToCategory(string viewID, string categoryName)
    {
        AddViewCategory(categoryName);
        views[viewID].Category = categoryName;
    }
}
