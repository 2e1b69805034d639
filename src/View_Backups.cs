/*
 * Manages backup archives: it packs the app's data parts into timestamped gzip files under a
 * per-user folder, lists them as BackupElement rows, and restores one on request. OnAppStart must
 * run first, because it creates the backup root and sets the static self that BackupElement and
 * the static helpers use. If it fails, noAccess makes OpenSelf retry it. Restoring unpacks into
 * the persistent data path and reports through the stored LoadCallback. Refresh clears the rows
 * and rebuilds them from the directory listing.
 */
using PELVIREX;
using PELVIREX.UI.Dialogs;
using protoUI;
using protoUI.Menu;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class View_Backups : MonoBehaviourPELVIREX
{
    public Transform container;
    public GameObject backupPrefab;

    /// <summary>
    /// Rows currently shown; Clear destroys and empties them.
    /// </summary>
    List<GameObject> backupsList = new List<GameObject>();

    BoolMethod LoadCallback;
    /// <summary>
    /// Container height at startup, subtracted in Resize.
    /// </summary>
    float startHeight;

    string _backupsPath;
    string _userBackupsPath;
    string dataPath;

    public static View_Backups self;
    bool noAccess;

    public string BackupPath
    {
        get
        {
            return _backupsPath;
        }
    }
    /// <summary>
    /// Computed once from USER_ID and cached, so a later change of USER_ID is not picked up; it
    /// needs _backupsPath set by OnAppStart.
    /// </summary>
    public string UserBackupPath
    {
        get
        {
            if (_userBackupsPath == null)
            {
                _userBackupsPath = Path.Combine(_backupsPath, PlayerPrefs.GetString("USER_ID"));
            }
            return _userBackupsPath;
        }
    }

    public override void OnAppStart()
    {
        try
        {
            dataPath = "C:/";

            startHeight = container.GetComponent<RectTransform>().rect.height;
            self = this;

            _backupsPath = Path.Combine(dataPath, "CYRORIX_Backups");
            if (!Directory.Exists(_backupsPath))
            {
                Directory.CreateDirectory(_backupsPath);
            }
            // Reached only when the root exists or was created; any exception leaves noAccess true
            // for OpenSelf to retry.
            noAccess = false;
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            noAccess = true;
        }
    }

    public static void Open()
    {
        self.OpenSelf();
    }

    public void ExportDemo()
    {
        ExportDemo(null);
    }

    public void ExportDemo(VoidMethod callback)
    {
        // Empties only the files at the top of the backup root, leaving the per-user subfolders,
        // then packs a fresh archive there.
        if (Directory.Exists(self.BackupPath))
        {
            LoadBar.Run("Eksport danych");
            DirectoryInfo dir = new DirectoryInfo(self.BackupPath);
            foreach (FileInfo file in dir.GetFiles())
            {
                File.Delete(file.FullName);
            }
            self.CreateNew(delegate (object o)
            {
                LoadBar.Stop();
                Information.Create(MyExtensions.LangGet("information"), "Eksport został zakończony.", delegate ()
                {
                    if (callback != null)
                    {
                        callback.Invoke();
                    }
                });
            }, self.BackupPath);
        }
        else
        {
            Information.Create(MyExtensions.LangGet("attention"), "Brak pamięci zewnętrznej!");
        }
    }

    public void OpenSelf()
    {
        // A failed start is retried once here before giving up with a message.
        if (noAccess)
        {
            OnAppStart();
            if (noAccess)
            {
                NoAccessMsg();
                return;
            }
        }
        try
        {
            gameObject.SetActive(true);
            if (!Directory.Exists(UserBackupPath))
            {
                Directory.CreateDirectory(UserBackupPath);
            }

            DirectoryInfo dir = new DirectoryInfo(UserBackupPath);
            FileInfo[] files = dir.GetFiles();
            // One row per file in the user folder, with no filter on extension.
            for (int i = 0; i < files.Length; i++)
            {
                PutNewElement(UserBackupPath, files[i].Name, files[i].CreationTime);
            }
            Resize();
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            NoAccessMsg();
            Close();
        }
    }

    public void Load(string filePath, BoolMethod callback)
    {
        // Kept in a field because Loaded is passed as a method group and can't capture it. If the
        // file doesn't exist, the progress bar doesn't start and the callback is never called.
        LoadCallback = callback;
        if (File.Exists(filePath))
        {
            LoadBar.Run(Lang.Get("loading") + ": " + Lang.Get("bckpFile"));
            string userID = PlayerPrefs.GetString("USER_ID");
            Archivizer.UnpackArchive(filePath, Application.persistentDataPath, LoadProgress, Loaded, delegate (Dictionary<string, object> parameters)
            {
                // A package counts as another user's only when its header has USER_ID and that
                // value differs; a header without USER_ID is treated as the current user's. The
                // result is returned to Archivizer.
                bool otherUsersPackage = parameters.ContainsKey("USER_ID") && parameters["USER_ID"].ToString() != userID;
                Debug.Log("Another user's package? : " + otherUsersPackage);
                // The current data parts are deleted only once the archive's header has passed the check.
                for (int i = 0; !otherUsersPackage && i < Data.customData.AllParts.Length; i++)
                {
                    string destPath = Path.Combine(Application.persistentDataPath, Data.customData.AllParts[i]);

                    if (Directory.Exists(destPath))
                    {
                        Directory.Delete(destPath, true);
                    }
                    else if (File.Exists(destPath))
                    {
                        File.Delete(destPath);
                    }
                }
                return otherUsersPackage;
            });
        }
    }

    void LoadProgress(string progress)
    {
        LoadBar.LogOperation(Lang.Get("loading") + ": " + Lang.Get("bckpFile") + " " + progress);
    }

    void Loaded(object header)
    {
        LoadBar.Stop();
        // A null header means unpacking failed; the callback gets false only after the message is
        // dismissed.
        if (header == null)
        {
            Information.Create(Lang.Get("error"), Lang.Get("fileLoad_failed"), delegate ()
            {
                if (LoadCallback != null)
                {
                    LoadCallback.Invoke(false);
                }
            });
            return;
        }
        else
        {
            Config_CYRORIX.ReadHeader(((ArchiveHeader)header).parameters);

            if (LoadCallback != null)
            {
                LoadCallback.Invoke(true);
            }
        }
    }

    void NoAccessMsg()
    {
        Information.Create(MyExtensions.LangGet("attention"), MyExtensions.LangGet("noExtStorage"), null);
    }

    void LoadDone(object o)
    {
        LoadBar.Stop();
    }
    
    void Resize()
    {
        RectTransform contRect = container.GetComponent<RectTransform>();
        // Height is row height times row count minus the starting height; for example, rows of 100
        // with 5 rows and startHeight 300 give 200.
        contRect.sizeDelta = new Vector2(contRect.sizeDelta.x, backupPrefab.GetComponent<RectTransform>().rect.height * backupsList.Count - startHeight);
    }

    public void CreateNew()
    {
        CreateNew(Created, UserBackupPath);
    }

    /// <summary>
    /// The archive name carries the current time formatted day-month-year_hour-minute-second; the
    /// loading bar starts after PackArchive is called.
    /// </summary>
    public void CreateNew(ObjectMethod callback, string path)
    {
        if (Directory.Exists(path))
        {
            Debug.Log(path + " User_backup_" + DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + ".gzip");
            Archivizer.PackArchive(Config_CYRORIX.WriteHeader(), Application.persistentDataPath, Data.customData.AllParts, Path.Combine(path, "User_backup_" + DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + ".gzip"), CreatingProgress, callback, true);
            LoadBar.Run(Lang.Get("creatingBckp"));
        }
        else
        {
            Information.Create(MyExtensions.LangGet("attention"), "Brak pamięci zewnętrznej!");
        }
    }

    void CreatingProgress(string msg)
    {
        LoadBar.LogOperation(Lang.Get("creatingBckp") + " " + msg);
    }

    /// <summary>
    /// Stops the bar and rebuilds the list so the new archive appears.
    /// </summary>
    void Created(object archivePath)
    {
        LoadBar.Stop();
        Refresh();
    }

    public static void RefreshView()
    {
        self.Refresh();
    }

    void Refresh()
    {
        // Clearing first keeps OpenSelf from adding the rows twice.
        Clear();
        OpenSelf();
    }
    
    public void Close()
    {
        Clear();
        gameObject.SetActive(false);
    }

    void PutNewElement(string path, string title, DateTime date)
    {
        GameObject el = Instantiate(backupPrefab);
        el.transform.SetParent(container, false);
        el.GetComponent<BackupElement>().Put(path, title, date, this);
        backupsList.Add(el);
    }

    void Clear()
    {
        for (int i = 0; i < backupsList.Count; i++)
        {
            Destroy(backupsList[i]);
        }
        backupsList.Clear();
    }
}
