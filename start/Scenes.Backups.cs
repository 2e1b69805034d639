// The backups' part of the Main scene: the View_Backups panel (hidden until opened) with its row prefab
// (BackupElement: title, date, load and delete buttons), a "backupsBtn" in the settings view that opens it (and
// its "clearCustomBtn", which clears the own pictograms), and Data.rootID: the catalogue's root (the seed's
// pictogram 0), under which downloaded pictograms go.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static GameObject backupPrefab;

    static partial void BuildBackups()
    {
        var found = Resources.FindObjectsOfTypeAll<View_Backups>();
        var v = found.Length > 0 ? found[0] : Add<View_Backups>("View_Backups", null, false);
        if (backupPrefab == null)
        {
            var el = Prefab<BackupElement>("BackupElement");
            Wire(el, 0);
            MakeButton(el.transform, "loadBtn").onClick.AddListener(el.Load);
            MakeButton(el.transform, "deleteBtn").onClick.AddListener(el.Delete);
            backupPrefab = el.gameObject;
        }
        v.backupPrefab = backupPrefab;
        foreach (var data in Resources.FindObjectsOfTypeAll<Data>())
            data.rootID = 0;
        var settings = Resources.FindObjectsOfTypeAll<View_Settings>();
        MakeButton(settings.Length > 0 ? settings[0].transform : canvas, "backupsBtn").onClick.AddListener(v.OpenSelf);
        MakeButton(settings.Length > 0 ? settings[0].transform : canvas, "clearCustomBtn").onClick.AddListener(Resources.FindObjectsOfTypeAll<Data>()[0].ClearCustomFiles);
        MakeButton(v.transform, "closeBtn").onClick.AddListener(v.Close);
        MakeButton(v.transform, "createBtn").onClick.AddListener(v.CreateNew);
    }

    static Button MakeButton(Transform parent, string name)
    {
        return Child(name, parent).gameObject.AddComponent<Button>();
    }
}
