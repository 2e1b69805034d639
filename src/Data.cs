/*
 * Loads pictogram data from a locally cached JSON file, asks the server for newer data using a
 * stored hash, downloads the images that data refers to, and exposes the parsed result through
 * static dictionaries and static wrappers over the custom-data store. On start-up, control runs
 * AppStart → AppStartContinue → LoadLocalData. If a cache exists, it is parsed off the main
 * thread, then CatchLocalJson → LoadJson → image Synchronize. If no cache exists, Actualization →
 * SendRequestToServer → PrepareDataFromServer → InterpretJsonFromServer → Synchronize →
 * SynchronizationFinished. The static `self` instance and its state flags link these asynchronous
 * steps, and a single stored Callback is reported once on the first outcome. View packages are
 * also exported to and imported from archives, with pictogram IDs remapped to new ones on import.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;
using UnityEngine.Events;
using System;
using PELVIREX.UI.Dialogs;

/// <summary>
/// Nearly every static member goes through `self`, so Awake must have run before any of them is
/// called.
/// </summary>
public class Data : MonoBehaviour
{
    /// <summary>
    /// serverURL is a prefix joined with apiPath for the data request, with imagesPath for image
    /// downloads, and with checkVersionApi for the version check.
    /// </summary>
    public string serverURL;
    public string apiPath;
    public string imagesPath;
    public int rootID;
    public string wwwURL = "www.updates.example";
    public string checkVersionApi = "/api/get?method=CheckVersion";
    /// <summary>
    /// Holds a bare name until Awake, which first uses it to name the custom store and then
    /// replaces it with a full path under persistentDataPath.
    /// </summary>
    public string appStructPath = "AppStruct";
    /// <summary>
    /// Listeners run once after the first local load attempt and again each time the application
    /// regains focus after that.
    /// </summary>
    private UnityEvent SynchEvent = new UnityEvent();
    private string newVersionNumber = "";
    private string downloadLink = "";
    /// <summary>
    /// Written only by LangChange; readers should use CurrentLang, which checks it against the
    /// loaded languages.
    /// </summary>
    private static int currentLang;
    /// <summary>
    /// Falls back to language 1 when the stored ID is not among the loaded languages. For example,
    /// if currentLang is 3 and pLanguage holds keys {1, 2}, the getter returns 1. This also happens
    /// before LoadJson has filled the dictionary.
    /// </summary>
    public static int CurrentLang
    {
        get
        { 
            if (pLanguage.ContainsKey(currentLang))
                return currentLang;
            return 1;
        }
    }
    /// <summary>
    /// Set while a server request or an image synchronization is running. Actualization returns
    /// early while it is true, and every final outcome clears it.
    /// </summary>
    private bool actualizationInProgress;
    /// <summary>
    /// True only while images for newly received data are downloading behind already loaded data.
    /// It suppresses progress logging and later leads to the reload notice.
    /// </summary>
    private bool newDataSynchronizing;
    /// <summary>
    /// Set when the background download of new images has finished; ReloadDataCo waits for it
    /// before reloading the scene.
    /// </summary>
    private bool newDataWaiting;
    private bool generatingJson;
    /// <summary>
    /// Set when there is no local cache. A successful response is then loaded immediately, and a
    /// failed one is retried through a dialog instead of being reported.
    /// </summary>
    private bool forceLoadDataOnFirstAppStart;
    /// <summary>
    /// Records that the last image synchronization failed, so a later "no new data" response (code
    /// 100) starts image synchronization again.
    /// </summary>
    private bool inconsistentData;
    private bool downloadingActualization;

    /// <summary>
    /// Only one pending callback exists. Each AppStart or accepted Actualization replaces it, and
    /// CallbackCall clears it after one call.
    /// </summary>
    private BoolMethod Callback;
    public static Data self;
    public static CustomData customData;

    private void Awake()
    {
        // The instance registers itself as the static singleton before anything else can use
        // `self`.
        self = this;
        // Must run before the next line, so the custom store is named from the bare value, for
        // example "Custom" + "AppStruct".
        customData = new CustomData("Custom" + appStructPath);
        appStructPath = Path.Combine(Application.persistentDataPath, appStructPath);
    }

    public static void AddSynchAction(UnityAction action)
    { self.SynchEvent.AddListener(action); }

    //--------ŁADOWANIE DANYCH---------
    public static void AppStart(BoolMethod Callback = null)
    {
        // The AppStart callback is stored so that whichever load path finishes first can report to
        // it.
        self.Callback = Callback;
        // One-time migration guarded by a PlayerPrefs key. Every file under the server image
        // folder loses its extension, so "12.png" becomes "12". The key is written only after the
        // loop and AppStartContinue have returned.
        if (!PlayerPrefs.HasKey("rebuildedData"))
        { //rebuilding 
            DirectoryInfo imgDir = new DirectoryInfo(ImageUtility.ServerImagesPath);
            foreach (FileInfo file in imgDir.GetFiles("*", SearchOption.AllDirectories))
            {
                // GetFileNameWithoutExtension strips only the last extension, so "a.b.png" becomes
                // "a.b". File.Move throws if a file with the target name already exists.
                File.Move(file.FullName, Path.Combine(file.DirectoryName, Path.GetFileNameWithoutExtension(file.Name)));
            }
            AppStartContinue();
            PlayerPrefs.SetInt("rebuildedData", 1);
        }
        else AppStartContinue();
    }
    /// <summary>
    /// Registers the language and synchronization listeners, then starts the local load. Because a
    /// cached file is parsed asynchronously, the LangChange call at the end may run before
    /// pLanguage is filled.
    /// </summary>
    private static void AppStartContinue()
    {
        Lang.AddListener(self.LangChange);
        // Wrapped in a delegate because Actualization takes an optional parameter and UnityAction
        // takes none. The wrapper passes a null callback.
        AddSynchAction(delegate () { Actualization(); });
        AddSynchAction(self.CheckVersion);
        self.LoadLocalData(self.LoadingLocalDataIsDone, self.LoadingLocalDataIsUndone);
        self.LangChange();
    }
    /// <summary>
    /// Synchronize sets actualizationInProgress first, so the Actualization listener fired by
    /// SynchEvent returns at once. With cached data, the server is therefore asked for new data
    /// only on later focus events.
    /// </summary>
    private void LoadingLocalDataIsDone()
    {
        // afterLoad also enables Save and the focus-driven refresh.
        afterLoad = true;
        Synchronize();
        SynchEvent.Invoke();
    }
    /// <summary>
    /// No usable cache was found, so data must come from the server before the application can
    /// continue.
    /// </summary>
    private void LoadingLocalDataIsUndone()
    {
        afterLoad = true;
        // Removing the stored hash makes SendRequestToServer send an empty hash.
        PlayerPrefs.DeleteKey("hash");
        forceLoadDataOnFirstAppStart = true;
        LoadBar.Run(Lang.Get("loading", Lang.CaseType.original) + ": " + Lang.Get("gettingData", Lang.CaseType.lowercase));
        // Passes the callback saved by AppStart. The SynchEvent listener that fires next finds the
        // request already running, so it cannot overwrite that callback with null.
        Actualization(Callback);
        SynchEvent.Invoke();
    }

    /// <summary>
    /// Takes the language ID from the "_DataLangID" entry when it parses as an integer. Otherwise
    /// it uses the first key in pLanguage's enumeration order, and if no language is loaded it only
    /// logs an error and leaves currentLang unchanged.
    /// </summary>
    private void LangChange()
    {
        if(int.TryParse(Lang.GetFromOldDictionary("_DataLangID", Lang.CaseType.original), out int langID))
        {
            currentLang = langID;
        }
        else if(pLanguage.Count > 0)
        {
            currentLang = pLanguage.Keys.ToArray()[0];
        }
        else
        {
            Debug.LogError("No languages information about pictograms");
        }
    }

    /// <summary>
    /// While a request or synchronization is running, the call is ignored, including the callback
    /// passed to it, which will never be invoked.
    /// </summary>
    public static void Actualization(BoolMethod Callback = null)
    {
        if (self.actualizationInProgress)
        {
            return;
        }
        self.Callback = Callback;
        self.actualizationInProgress = true;
        SendRequestToServer();
    }

    private static void SendRequestToServer()
    {
        // An empty string is sent when no hash has been stored yet. That covers a first start and
        // the case after LoadingLocalDataIsUndone removed the key.
        string hash = "";
        if (PlayerPrefs.HasKey("hash"))
        {
            hash = PlayerPrefs.GetString("hash");
        }
        WWWForm form = new WWWForm();
        form.AddField("hash", hash);
        form.AddField("version", "");
        form.AddField("userID", UserConfig.USER_ID);
        form.AddField("deviceID", SystemInfo.deviceUniqueIdentifier);
        // The response is handled by PrepareDataFromServer, which also handles the failure case.
        ServerManager.SendForm(form, self.serverURL + self.apiPath, false, self.PrepareDataFromServer);
    }

    public static void ReloadData()
    {
        // Runs on the singleton because the coroutine needs a MonoBehaviour host.
        self.StartCoroutine(self.ReloadDataCo());
    }

    /// <summary>
    /// Normally started from the notice shown in SynchronizationFinished, where newDataWaiting is
    /// already true, so it exits on the first frame. If another new-data download is running, it
    /// polls each frame and keeps a load bar visible until that download ends.
    /// </summary>
    IEnumerator ReloadDataCo()
    {
        while (true)
        {
            if (!newDataSynchronizing && newDataWaiting)
            {
                // Files are flushed before the scene reload so the reloaded scene reads the new
                // data from disk.
                ServerManager.FlushFiles();
                Config_CYRORIX.ReloadScene();
                break;
            }
            if (!LoadBar.IsActive())
                LoadBar.Run(Lang.Get("processing", Lang.CaseType.original));
            yield return null;
        }
    }

    public void ClearCustomFiles()
    {
        customData.ClearCustoms();
    }

    //----------------------LOAD LOCAL DATA
    private void LoadLocalData(VoidMethod Done, VoidMethod Undone)
    {
        // A missing or empty cache file takes the Undone path synchronously.
        string jsonString = IO.ReadFromFile(appStructPath);
        if (!string.IsNullOrEmpty(jsonString))
        {
            LoadBar.Run(Lang.Get("loading", Lang.CaseType.original) + ": " + Lang.Get("data", Lang.CaseType.lowercase));
            generatingJson = true;
            // JSON parsing runs through Async.OperationToDo, off the main flow. The string and the
            // Done delegate travel together in one array, and slot 0 is replaced by the parsed
            // object so CatchLocalJson receives both.
            Async.OperationToDo(o =>
             {
                 object[] data = o as object[];
                 data[0] = new JSONObject(data[0].ToString());
                 return data;
             }, new object[] { jsonString, Done }, CatchLocalJson);
        }
        else
        {
            if (Undone != null) Undone.Invoke();
        }
    }
    /// <summary>
    /// Runs when parsing completes. It fills the dictionaries before calling Done, because Done
    /// synchronizes images from the multimedia set that LoadJson builds.
    /// </summary>
    private void CatchLocalJson(object o)
    {
        LoadBar.Stop();
        generatingJson = false;
        object[] data = o as object[];
        JSONObject json = data[0] as JSONObject;
        LoadJson(json);
        VoidMethod Done = data[1] as VoidMethod;
        if (Done != null)
            Done.Invoke();
        // The AppStart callback is reported as successful here, before image synchronization ends,
        // so the later CallbackCall in SynchronizationFinished finds it already cleared.
        CallbackCall(true);
    }

    /// <summary>
    /// Rebuilds all pictogram, media and language data from the Data.Data node. Pictograms,
    /// Languages, Names, Synonyms and Conjugations are read without a null check, while Adjectives,
    /// Nouns and Suggestions may be absent. Apart from the conjugation rows, a malformed row throws
    /// out of the whole load.
    /// </summary>
    private void LoadJson(JSONObject json)
    {
        pictograms.Clear();
        multimedia.Clear();
        pLanguage.Clear();
        // IDs of pictograms whose own image name was accepted by AddMedia; they seed the image
        // inheritance pass below.
        Queue<int> toAlts = new Queue<int>();

        // The custom store is loaded before the server data is parsed and is merged on top of it
        // at the end.
        customData.Load();

        json = json["Data"]["Data"];
        JSONObject list = json["Pictograms"];
        Pictogram pic;
        foreach (JSONObject o in list.list)
        {
            pic = new Pictogram(o);
            // Dictionary.Add throws if the same pictogram ID appears twice.
            pictograms.Add(pic.id, pic);
            if (AddMedia(pic.image))
            {
                toAlts.Enqueue(pic.id);
            }
        }

        list = json["Languages"];
        foreach (JSONObject o in list.list)
        {
            // Language IDs here are read as JSON numbers, while the other sections parse IDs from
            // strings.
            if (!pLanguage.ContainsKey((int)o["id"].f))
                pLanguage.Add((int)o["id"].f, new PicLanguage());
        }
        list = json["Names"];
        foreach (JSONObject o in list.list)
        {
            int picID = int.Parse(o["pictogramID"].str);
            int langID = int.Parse(o["languageID"].str);
            // A language seen only in Names, Synonyms or the later sections is still created on
            // demand.
            if (!pLanguage.ContainsKey(langID))
                pLanguage.Add(langID, new PicLanguage());
            pLanguage[langID].Names.Add(picID, o["name"].str);
        }
        list = json["Synonyms"];
        foreach (JSONObject o in list.list)
        {
            int picID = int.Parse(o["pictogramID"].str);
            int langID = int.Parse(o["languageID"].str);
            if (!pLanguage.ContainsKey(langID))
                pLanguage.Add(langID, new PicLanguage());
            if (!pLanguage[langID].Synonyms.ContainsKey(picID))
                pLanguage[langID].Synonyms.Add(picID, new List<string>());
            pLanguage[langID].Synonyms[picID].Add(o["name"].str);
        }
        list = json["Conjugations"];
        foreach (JSONObject o in list.list)
        {
            // Only conjugation rows are guarded. A bad row, such as a non-numeric field or an
            // index outside Conjugations, is logged and skipped, and loading continues.
            try
            {
                int picID = int.Parse(o["pictogramID"].str);
                int langID = int.Parse(o["languageID"].str);
                int index = int.Parse(o["conjugation_index"].str);
                string value = o["name"].str;
                if (!pLanguage.ContainsKey(langID))
                    pLanguage.Add(langID, new PicLanguage());
                if (!pLanguage[langID].Verbs.ContainsKey(picID))
                    pLanguage[langID].Verbs.Add(picID, new Verb());
                pLanguage[langID].Verbs[picID].Conjugations[index] = value;
            }
            catch (System.Exception E)
            {
                Debug.Log("Wrong conjugations structure! " + E.ToString());
            }
        }
        list = json["Adjectives"];
        if (list != null && list.list != null)
            foreach (JSONObject o in list.list)
            {
                int picID = int.Parse(o["pictogramID"].str);
                int langID = int.Parse(o["languageID"].str);
                if (!pLanguage.ContainsKey(langID))
                    pLanguage.Add(langID, new PicLanguage());
                if (!pLanguage[langID].Adjectives.ContainsKey(picID))
                    pLanguage[langID].Adjectives.Add(picID, new Adjective());
                pLanguage[langID].Adjectives[picID].Values[int.Parse(o["adjective_index"].str)] = o["name"].str;
            }

        list = json["Nouns"];
        if (list != null && list.list != null)
            foreach (JSONObject o in list.list)
            {
                int picID = int.Parse(o["pictogramID"].str);
                // Noun rows without a languageID are assigned to language 1.
                int langID = 1;
                if (o.HasField("languageID")) langID = int.Parse(o["languageID"].str);

                if (!pLanguage.ContainsKey(langID))
                    pLanguage.Add(langID, new PicLanguage());

                // The first noun row for a pictogram and language wins; later rows for the same
                // pair are ignored.
                if (!pLanguage[langID].Nouns.ContainsKey(picID))
                    pLanguage[langID].Nouns[picID] = new Noun(int.Parse(o["pictogramIndex"].str));
            }

        list = json["Suggestions"];
        if (list != null && list.list != null)
            foreach (JSONObject o in list.list)
            {
                int picID = int.Parse(o["pictogramID"].str);
                // Suggestion rows for pictogram IDs that are not loaded are skipped.
                if (pictograms.ContainsKey(picID))
                {
                    int suggestion = int.Parse(o["suggestion"].str);
                    pictograms[picID].Suggestions.Add(suggestion, 1);
                }
            }

        // Breadth-first pass that gives image-less parents an image source from a child. For
        // example, if pictogram 7 has an image, its parent 3 has none, and 3's parent 1 has none,
        // then 3.AltImagePic becomes 7 and, when 3 is dequeued, 1.AltImagePic becomes 3.
        while (toAlts.Count > 0)
        {
            int altID = toAlts.Dequeue();
            foreach (int id in pictograms[altID].Parents)
            {
                // A parent is assigned and queued only while GetImage returns null for it.
                if (pictograms[id].GetImage() == null)
                {
                    pictograms[id].AltImagePic = altID;
                    toAlts.Enqueue(id);
                }
            }
        }

        // Custom data is applied only after all server data is in the dictionaries. User
        // suggestions and visibility are loaded next, and views are cleared of missing entries
        // last, against the final pictogram set.
        customData.MergeCustomData();
        customData.CombineWithChanges();
        customData.SetCustomOrder();
        customData.PrepareStandard();
        UserConfig.LoadSuggestions();
        UserConfig.LoadVisibles();
        customData.ClearMissingsInViews();
    }

    //-------------ZDARZENIA-----
    private void PrepareDataFromServer(bool success, object jsonstring)
    {
        // Hides the synchronization loader for both outcomes.
        SynchLoaderCtrl.Stop();
        if (success)
        {
            generatingJson = true;
            // The response text is parsed off the main flow; CatchJsonFromServer continues with
            // the result.
            Async.OperationToDo(o => { return new JSONObject(o.ToString()); }, jsonstring, CatchJsonFromServer);
        }
        else
        {
            // On a first start without a cache, the dialog's action calls SendRequestToServer
            // again. actualizationInProgress stays true and Callback is kept, so the retry
            // continues the same load.
            if (forceLoadDataOnFirstAppStart)
            {
                Information.Create(MyExtensions.LangGet("attention", Lang.CaseType.original), MyExtensions.LangGet("synchProblem", Lang.CaseType.original), SendRequestToServer);
            }
            else
            {
                self.actualizationInProgress = false;
                CallbackCall(false);
            }
        }
    }
    /// <summary>
    /// Clears the parsing flag and passes the parsed object on. A non-JSONObject result becomes
    /// null, which InterpretJsonFromServer treats as failure.
    /// </summary>
    private void CatchJsonFromServer(object o)
    {
        generatingJson = false;
        InterpretJsonFromServer(o as JSONObject);
    }

    /// <summary>
    /// Code 100 means there is nothing to save: it either retries a failed image download or ends
    /// the request. Code 200 carries new data, and its hash and full JSON are stored. Any other
    /// code or a null object logs the message and reports failure.
    /// </summary>
    private void InterpretJsonFromServer(JSONObject json)
    {
        if (json != null && json["Code"].n == 100)
        {
            //zakończenie synchronizacji
            if (inconsistentData)
            {
                Synchronize();
            }
            else
            {
                self.actualizationInProgress = false;
                CallbackCall(true);
            }
        }
        else if (json != null && json["Code"].n == 200)
        {
            //zapis danych
            PlayerPrefs.SetString("hash", json["Data"]["Hash"].str);
            // The cache is written before images are synchronized, so the next start reads the new
            // structure even if downloads fail.
            IO.SaveToFile(appStructPath, json.ToString());
            if (forceLoadDataOnFirstAppStart)
            {
                forceLoadDataOnFirstAppStart = false;
                LoadBar.Stop();
                // On a first start the new data is loaded into the dictionaries immediately.
                LoadJson(json);
            }
            else
            {
                newDataSynchronizing = true;
                // Later updates only rebuild the media set; the dictionaries keep the old data
                // until ReloadData reloads the scene.
                ReadMultimedia(json);
            }
            // Both branches download images; SynchronizationFinished then reports the outcome.
            Synchronize();
        }
        else
        {
            Debug.Log(json != null ? json["Message"] : null);
            self.actualizationInProgress = false;
            CallbackCall(false);
        }
    }

    /// <summary>
    /// Each regained focus after the first load reruns every SynchEvent listener. Actualization
    /// ignores overlapping calls, but CheckVersion sends a request every time.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus && afterLoad)
            SynchEvent.Invoke();
    }

    /// <summary>
    /// Reports user, device, application version and a Windows version guessed from substrings of
    /// SystemInfo.operatingSystem. If none of the substrings match, no os_version field is sent.
    /// </summary>
    public void CheckVersion()
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", UserConfig.USER_ID);
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        form.AddField("apk_version", Application.version);
        // Each pattern is padded with spaces, so " 8 " does not match a string containing " 8.1 "
        // (the next character is '.'). The 8.1 branch is reached only when " 8 " is absent.
        if (SystemInfo.operatingSystem.Contains(" 10 "))
            form.AddField("os_version", "10");
        else if (SystemInfo.operatingSystem.Contains(" 8 "))
            form.AddField("os_version", "8");
        else if (SystemInfo.operatingSystem.Contains(" 8.1 "))
            form.AddField("os_version", "8.1");
        else if (SystemInfo.operatingSystem.Contains(" 7 "))
            form.AddField("os_version", "7");
        else if (SystemInfo.operatingSystem.Contains(" XP "))
            form.AddField("os_version", "6");
        form.AddField("os", "WIN");

        ServerManager.SendForm(form, serverURL + checkVersionApi, false, delegate(bool success, object obj) {
            if (success && obj != null)
            {
                // This response is parsed on the main flow, unlike the data responses.
                JSONObject json = new JSONObject(obj.ToString());
                // Only a code 100 reply with a non-empty Data list is used, and only its first
                // entry.
                if (json != null && json["Code"].n == 100 && json.HasField("Data") && json["Data"].list != null && json["Data"].list.Count > 0)
                {
                    newVersionNumber = json["Data"].list[0]["version"].str;
                    // Any string difference from Application.version counts, not only a higher
                    // version; the download link is stored and the left-menu button is shown.
                    if (newVersionNumber != Application.version)
                    {
                        downloadLink = json["Data"].list[0]["link"].str;
                        View_LeftMenu.Instance.newVersionButton.SetActive(true);
                    }
                }
            }
        });
    }

    public void DownloadActualization()
    {
        // Opens whatever link the last version check stored, which is an empty string if none
        // arrived.
        Application.OpenURL(downloadLink);
    }

    //-------------POMOCNICZE
    private void CallbackCall(bool success)
    {
        // Clearing after the call means each stored callback fires at most once, whatever later
        // path completes.
        if (Callback != null)
            Callback(success);
        Callback = null;
    }

    /// <summary>
    /// Resolves both paths to absolute form and checks, with an ordinal comparison, that the path
    /// starts with the base plus one separator. For example, base "/d/IMPORT" accepts
    /// "/d/IMPORT/a.png" but not "/d/IMPORTX/a.png", and "/d/IMPORT/../x" resolves to "/d/x" and is
    /// rejected.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string path)
    {
        string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
    }

    //--------SYNCHRONIZACJA-----------
    private void ReadMultimedia(JSONObject json)
    {
        // Replaces the media set with the new data's images. Extensions are stripped to match the
        // renamed files on disk.
        multimedia.Clear();
        json = json["Data"]["Data"]["Pictograms"];
        foreach (JSONObject o in json.list)
        {
            AddMedia(Path.GetFileNameWithoutExtension(o["image"].str));
        }
    }

    private void Synchronize()
    {
        // Set before the download starts so Actualization calls made meanwhile are ignored.
        self.actualizationInProgress = true;

        // Downloads each name in multimedia from the image URL into the server image folder and
        // reports to SynchronizationFinished. The boolean flags depend on whether this is a
        // background new-data download or a retry after a failed synchronization.
        ServerManager.Synchronize(multimedia, SynchronizationFinished, serverURL + imagesPath, ImageUtility.ServerImagesPath, !newDataSynchronizing && !inconsistentData, SynchronizationProgress, !newDataSynchronizing, null, ".png");
    }

    private void SynchronizationProgress(float prog, int count, int all)
    {
        // Progress text with the downloaded and total counts is shown only for foreground
        // synchronizations, not for background new-data downloads or retries.
        if (!newDataSynchronizing && !inconsistentData)
            SynchLoaderCtrl.Log(string.Format(TextTranslationModule.GetWord("Pobrano {0}/{1} plików."), count, all), count, all);
    }

    private void SynchronizationFinished(bool success)
    {
        // A failed download is remembered so the next "no new data" response (code 100) retries
        // it.
        inconsistentData = !success;
        SynchLoaderCtrl.Stop();
        // After a background download, the user gets a notice whose click reloads the scene with
        // the new structure.
        if (newDataSynchronizing)
        {
            newDataWaiting = true;
            newDataSynchronizing = false;
            FastInfo.Create("Dodano nowe piktogramy. Kliknij, aby przeładować strukturę.", Color.white, 0, delegate ()
            {
                ReloadData();
            });
        }
        self.actualizationInProgress = false;
        // Reports the download result to whichever callback is still stored.
        CallbackCall(success);
    }

    //-----------------------------STATYCZNE-----
    public static HashSet<string> multimedia = new HashSet<string>();
    /// <summary>
    /// Returns true and registers the name under each image-size folder when it is non-empty,
    /// longer than four characters, and not already in the set. For example, "abcd" is rejected and
    /// "abcde" is accepted. Demo builds register only the first two size folders.
    /// </summary>
    public static bool AddMedia(string name)
    {
        if (!string.IsNullOrEmpty(name) && !multimedia.Contains(name)&& name.Length>4)
        {
            if (CyrorixDemo.IsDemo())
            {
                for (int i = 0; i < 2; i++)
                {
                    multimedia.Add(Path.Combine(ImageUtility.ImageSizesPaths[i], name));
                }
            }
            else
            {
                for (int i = 0; i < ImageUtility.ImageSizesPaths.Length; i++)
                {
                    multimedia.Add(Path.Combine(ImageUtility.ImageSizesPaths[i], name));
                }
            }
            return true;
        }
        return false;
    }

    // inputs
    public static bool hideInvisible = false;

    //data
    public static Dictionary<int, PicLanguage> pLanguage = new Dictionary<int, PicLanguage>();
    /// <summary>
    /// Pictograms keyed by ID, filled by LoadJson and ConnectPictogram; the lookups below throw for
    /// unknown IDs unless they check first.
    /// </summary>
    public static Dictionary<int, Pictogram> pictograms = new Dictionary<int, Pictogram>();
    
    /// <summary>
    /// The two catalog methods differ only in the flag passed to GetChildrenInits, false here and
    /// true in the visible-aware variant.
    /// </summary>
    public static List<object> ChangeCatalog(int id)
    {
        return pictograms[id].GetChildrenInits(false);
    }
    public static List<object> ChangeCatalogWithVisibles(int id)
    {
        return pictograms[id].GetChildrenInits(true);
    }

    /// <summary>
    /// Returns false and changes nothing if the ID is already loaded. Otherwise it registers the
    /// pictogram in both stores and links it both ways with its parents and children. A relative is
    /// looked up in pictograms first, then in the custom store, and throws if it is in neither.
    /// </summary>
    public static bool ConnectPictogram(Pictogram pictogram)
    {
        if (!pictograms.ContainsKey(pictogram.id))
        {
            pictograms.Add(pictogram.id, pictogram);
            if(!customData.customPictograms.ContainsKey(pictogram.id))
                customData.customPictograms.Add(pictogram.id, pictogram);
            foreach (int ParentID in pictogram.Parents)
            {
                Pictogram parent;
                if (pictograms.ContainsKey(ParentID))
                    parent = pictograms[ParentID];
                else
                    parent = customData.customPictograms[ParentID];
                if (!parent.Children.Contains(pictogram.id))
                    parent.Children.Add(pictogram.id);
            }
            foreach(int ChildID in pictogram.Children)
            {
                Pictogram child;
                if (pictograms.ContainsKey(ChildID))
                    child = pictograms[ChildID];
                else
                    child = customData.customPictograms[ChildID];
                if (!child.Parents.Contains(pictogram.id))
                    child.AddParent(pictogram.id);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns int.MaxValue as the result when the parent ID is not loaded, instead of a new child
    /// ID.
    /// </summary>
    public static int AddPictogram(int parentID)
    {
        if (pictograms.ContainsKey(parentID))
        {
            return pictograms[parentID].AddNewChild();
        }
        return int.MaxValue;
    }
    /// <summary>
    /// Unknown IDs are ignored.
    /// </summary>
    public static void RemovePictogram(int id)
    {
        if (pictograms.ContainsKey(id))
            pictograms[id].RemovePictogram();
    }

    //----------CUSTOMIZATION
    public static void AddNewView(JSONObject json, string structName, string categoryName)
    {
        // Public callers pass true; the package importer calls the store directly with false.
        customData.AddNewView(json, structName, categoryName, true);
    }

    public static bool IsCustom(int id)
    {
        return customData.customPictograms.ContainsKey(id);
    }

    public static void PrepareImages()
    {
    }

    /// <summary>
    /// Unknown IDs yield the fixed text instead of throwing.
    /// </summary>
    public static string GetPictogramName(int ID)
    {
        if (pictograms.ContainsKey(ID))
            return pictograms[ID].GetName();
        return "unknown pictogram";
    }

    /// <summary>
    /// Set while a save is scheduled, so repeated Save calls collapse into one.
    /// </summary>
    bool saving;
    /// <summary>
    /// Set by either local-load outcome. Save and the focus refresh do nothing until then.
    /// </summary>
    bool afterLoad;

    /// <summary>
    /// The first call after loading schedules SaveAction through CommonManager.Coroutine with the
    /// value 1. Calls made before it runs are ignored, because the store saves its current state
    /// when it runs.
    /// </summary>
    public static void Save()
    {
        if (!self.saving && self.afterLoad)
        {
            CommonManager.Coroutine(self.SaveAction, 1);
            self.saving = true;
        }
    }
    /// <summary>
    /// Clearing the flag after saving lets the next change schedule a new save.
    /// </summary>
    void SaveAction()
    {
        customData.SaveNow();
        saving = false;
    }

    public static DataReferenceTree AddView(string viewName, string categoryName = "Widoki")
    {
        return customData.AddView(viewName, categoryName);
    }
    public static bool RemoveView(string viewID)
    {
        return customData.RemoveView(viewID);
    }
    public static List<string> GetViewsIDs()
    {
        return customData.GetViewsIDs();
    }
    public static List<string> GetViewsCategories()
    {
        return customData.GetViewsCategories();
    }
    /// <summary>
    /// Returns null for an unknown view ID instead of throwing.
    /// </summary>
    public static DataReferenceTree GetView(string viewID)
    {
        if (customData.views.ContainsKey(viewID))
            return customData.views[viewID];
        return null;
    }
    public static DataReferenceTree SetView(string viewID)
    {
        return customData.SetView(viewID);
    }
    public static DataReferenceTree GetCurrentView()
    {
        return customData.GetCurrentView();
    }
    public static bool ContainsView(string viewID)
    {
        return customData.ContainsView(viewID);
    }
    public static bool ContainsViewCategory(string categoryName)
    {
        return customData.ContainsViewCategory(categoryName);
    }

    public static string CurrentView
    {
        get
        {
            return customData.CurrentView;
        }
    }
    public static void AddViewCategory(string categoryName)
    {
        customData.AddViewCategory(categoryName);
    }
    public static void RemoveViewCategory(string categoryName)
    {
        customData.RemoveViewCategory(categoryName);
    }
    public static void MoveViewToCategory(string viewID, string categoryName)
    {
        customData.MoveViewToCategory(viewID, categoryName);
    }


    #region COMMUNICOLOR SHARING
    /// <summary>
    /// An existing file is deleted when alwaysOverwrite is true; otherwise the user is asked. A
    /// null is passed as the popup's second argument, and only the confirm action exports.
    /// </summary>
    public static void ExportCmdPackage(CommandView cmdView, string exportPath, ObjectMethod Callback, StringMethod progress = null, bool alwaysOverwrite = true, bool scuffled = false)
    {
        if (File.Exists(exportPath))
        {
            if (alwaysOverwrite)
            {
                File.Delete(exportPath);
                self.ExportCmdPackageSelf(cmdView, exportPath, Callback, progress, scuffled);
            }
            else
            {
                PopUpYesNo.Create(string.Format("Plik {0} już istnieje. Nadpisać?", IO.GetFileName(exportPath)), null, ()=> {
                    self.ExportCmdPackageSelf(cmdView, exportPath, Callback, progress, scuffled);
                });
            }
        }
        else
        {
            self.ExportCmdPackageSelf(cmdView, exportPath, Callback, progress, scuffled);
        }
    }

    /// <summary>
    /// Serializes the view and gathers each custom pictogram used by its commands once. It adds one
    /// image entry per custom pictogram, with an empty string when there is no image, so the image
    /// list stays index-aligned with the pictogram list for the importer. Audio files are listed by
    /// file name.
    /// </summary>
    void ExportCmdPackageSelf(CommandView cmdView, string exportPath, ObjectMethod Callback, StringMethod progress, bool scuffled)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("cmdViewName", cmdView.name);
        parameters.Add("cmdView", cmdView.GetJson().ToString());
        //audio, dołączam całą ścieżkę, aby móc ją odtworzyć w razie czego. Dołączam również specjalne ścieżki do import
        JSONObject jsonAudios = new JSONObject();
        //obrazki niestandardowe
        JSONObject jsonImages = new JSONObject();
        JSONObject jsonPictograms = new JSONObject();
        HashSet<int> addedPictograms = new HashSet<int>();
        foreach (CommandPictogram command in cmdView.commands)
        {
            //piktogramy niestandardowe
            if (pictograms.ContainsKey(command.pictogramID))
            {
                Pictogram pictogram = pictograms[command.pictogramID];
                if (!addedPictograms.Contains(pictogram.id))
                {
                    addedPictograms.Add(pictogram.id);
                    if (pictogram.IsCustom())
                    {
                        jsonPictograms.Add(pictogram.GetJson(true, true));
                        string imgName = pictogram.GetImage();
                        if (!string.IsNullOrEmpty(imgName))
                        {
                            ImageUtility.ImageSize size;
                            // Only the size chosen by GetBestImagePath (up to _1000) is used; the
                            // returned path is discarded and the local path is rebuilt from that
                            // size.
                            ImageUtility.GetBestImagePath(imgName, ImageUtility.ImageSize._1000, out size);
                            imgName = ImageUtility.GetLocalCustomImagePath(imgName, size);
                            jsonImages.Add(Path.Combine("CustomImages", imgName));
                        }
                        else
                        {
                            jsonImages.Add("");
                        }
                    }
                }
            }
            //--------SOUNDS---------------
            if (!string.IsNullOrEmpty(command.audioPath))
            {
                string audioName = IO.GetFileName(command.audioPath);
                // The folder prefix and file name are relative to persistentDataPath, the archive
                // base passed below.
                jsonAudios.Add(Path.Combine("Audios", audioName));
            }
        }
        parameters.Add("imgs", jsonImages.ToString());
        parameters.Add("auds", jsonAudios.ToString());
        parameters.Add("pics", jsonPictograms.ToString());

        // JSONObject.list is null when nothing was added, so both lists are null-checked before
        // sizing the file array.
        int addCount = 0;
        if (jsonImages.list != null)
            addCount += jsonImages.list.Count;
        if (jsonAudios.list != null)
            addCount += jsonAudios.list.Count;
        string[] additionalFiles = new string[addCount];
        int j = 0;
        if (jsonImages.list != null)
            for (int i = 0; i < jsonImages.list.Count; i++, j++)
            {
                // Images come first and audios follow, in one flat array of extra files for the
                // archive.
                additionalFiles[j] = jsonImages.list[i].str;
            }
        if (jsonAudios.list != null)
        {
            for (int i = 0; i < jsonAudios.list.Count; i++, j++)
            {
                additionalFiles[j] = jsonAudios.list[i].str;
            }
        }
        Archivizer.PackArchive(parameters, Application.persistentDataPath, additionalFiles, exportPath, progress, Callback, scuffled);
    }

    /// <summary>
    /// Unpacks into a fixed "IMPORT" folder under persistentDataPath; o is the archive header, or
    /// null on failure.
    /// </summary>
    public static void ImportCmdPackage(string packagePath, ObjectMethod Callback, StringMethod progress = null, bool deletePckgWhenDone = true)
    {
        string importPath = Path.Combine(Application.persistentDataPath, "IMPORT");
        Archivizer.UnpackArchive(packagePath, importPath, progress,
            delegate (object o) {
                // The unpacked folder, and optionally the package itself, are removed once the
                // import completes.
                List<string> todelete = new List<string>() { importPath };
                if (deletePckgWhenDone)
                    todelete.Add(packagePath);
                // The import completes when both the image loading and the view creation are done.
                // Whichever step finishes second removes the temporary files and calls Callback.
                bool imgsCreated = false;
                bool viewCreated = false;
                if (o != null)
                {
                    Dictionary<string, object> parameters = (o as ArchiveHeader).parameters;
                    //zapis pictogramów (obrazków nie)
                    JSONObject jsonImage = new JSONObject(parameters["imgs"] as string);
                    string importPictoName = parameters["cmdViewName"] as string;
                    Dictionary<int, int> oldToNew = new Dictionary<int, int>();
                    JSONObject jsonPictograms = new JSONObject(parameters["pics"] as string);
                    if (jsonPictograms != null && jsonPictograms.list != null && jsonPictograms.list.Count>0)
                    {
                        //wyodrębnmy piktogram pod którym będziemy tworzyć piktogramy
                        int importPictoID = AddPictogram(0);
                        // A new top-level container pictogram, named after the imported view,
                        // becomes the parent of every imported pictogram.
                        pictograms[importPictoID].SetName(importPictoName);

                        int imgsImported = 0;
                        for (int i = 0; i < jsonPictograms.list.Count; i++)
                        {
                            // IDs in the package are the exporter's. oldToNew maps them to the new
                            // IDs, and a repeated ID is not created again but still counts toward
                            // imgsImported.
                            int pictoID = (int)jsonPictograms.list[i]["id"].n;
                            if (!oldToNew.ContainsKey(pictoID))
                            {
                                int importedPictoID = pictograms[importPictoID].AddNewChild(jsonPictograms.list[i], null, false);
                                Pictogram importedPictogram = pictograms[importedPictoID];
                                oldToNew.Add(pictoID, importedPictoID);
                                // Relies on the image list being index-aligned with the pictogram
                                // list. An empty entry, or one that resolves outside the import
                                // folder, is counted as done without loading a file.
                                if (!string.IsNullOrEmpty(jsonImage.list[i].str) && IsInsideFolder(importPath, Path.Combine(importPath, jsonImage.list[i].str)))
                                {
                                    string imgPath = Path.Combine(importPath, jsonImage.list[i].str);
                                    
                                    // The read is asynchronous. LoadImage resizes the 1x1 texture
                                    // to the file's size, and the counter advances only once
                                    // SetImage finishes.
                                    IO.AddRequest(imgPath, delegate (byte[] bytes, object ob){
                                        Texture2D tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                                        tex.LoadImage(bytes);
                                        ImageEditor.SetImage(importedPictogram, tex, delegate () {
                                            imgsImported++;
                                            // imgsImported counts every pictogram entry, so the
                                            // images are done when it reaches the list count. For
                                            // example, three entries where one has no image finish
                                            // after the other two images are set.
                                            if (imgsImported >= jsonPictograms.list.Count)
                                            {
                                                imgsCreated = true;
                                                if (viewCreated)
                                                {
                                                    IO.Remove(todelete);
                                                    Callback(o);
                                                }
                                            }
                                        }, imgPath);
                                    });

                                }
                                else
                                {
                                    imgsImported++;
                                    if (imgsImported >= jsonPictograms.list.Count)
                                    {
                                        imgsCreated = true;
                                        if (viewCreated)
                                        {
                                            IO.Remove(todelete);
                                            Callback(o);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                imgsImported++;
                                if (imgsImported >= jsonPictograms.list.Count)
                                {
                                    imgsCreated = true;
                                    if (viewCreated)
                                    {
                                        IO.Remove(todelete);
                                        Callback(o);
                                    }
                                }
                            }
                        }

                        // The container is removed if it ended up with no children.
                        if (pictograms[importPictoID].Children.Count == 0)
                        {
                            RemovePictogram(importPictoID);
                        }
                    }
                    else
                    {
                        // A package without custom pictograms has no images to wait for.
                        imgsCreated = true;
                    }
                    //przepisanie plików dźwiękowych
                    Dictionary<string, string> audioPaths = new Dictionary<string, string>();
                    JSONObject jsonAudios = new JSONObject(parameters["auds"] as string);
                    if (jsonAudios != null && jsonAudios.list != null && jsonAudios.list.Count>0)
                    {
                        // The audio folder is created on demand.
                        string audiosPath = Path.Combine(Application.persistentDataPath, "Audios");
                        if (!Directory.Exists(audiosPath))
                            Directory.CreateDirectory(audiosPath);
                        for (int i = 0;i<jsonAudios.list.Count;i++)
                        {
                            // The same containment check applies to audio entries.
                            if (!string.IsNullOrEmpty(jsonAudios.list[i].str) && IsInsideFolder(importPath, Path.Combine(importPath, jsonAudios.list[i].str)))
                            {
                                string tempAudioPath = Path.Combine(importPath, jsonAudios.list[i].str);
                                // Each imported audio gets a fresh unique ".wav" name. The move is
                                // skipped if that path already exists, but the mapping is still
                                // recorded.
                                string tempAudioName = CommonManager.GetUniqueString() + ".wav";
                                string audioPath = Path.Combine(audiosPath, tempAudioName);
                                if (!File.Exists(audioPath))
                                {
                                    File.Move(tempAudioPath, audioPath);
                                }
                                // The mapping is keyed by file name only, matching how commands
                                // are matched below.
                                audioPaths.Add(IO.GetFileName(jsonAudios.list[i].str), audioPath);
                            }
                        }
                    }
                    //zapis widoku
                    CommandView commandView = new CommandView(new JSONObject(parameters["cmdView"] as string));
                    // Commands pointing to imported pictograms get their new IDs. Commands
                    // pointing to standard pictograms keep theirs. Audio paths are replaced where
                    // a moved file matches by name.
                    foreach (CommandPictogram command in commandView.commands)
                    {
                        int pictoID = command.pictogramID;
                        if (oldToNew.ContainsKey(pictoID))
                        {
                            command.pictogramID = oldToNew[pictoID];
                        }
                        if (!string.IsNullOrEmpty(command.audioPath))
                        {
                            string audioName = IO.GetFileName(command.audioPath);
                            if (audioPaths.ContainsKey(audioName))
                            {
                                command.audioPath = audioPaths[audioName];
                            }
                        }
                    }
                    View_Communicate.Instance.AddView(commandView);
                    Save();
                    viewCreated = true;
                    // If all images were already set, the import completes here; otherwise the
                    // last image completion does it.
                    if (imgsCreated)
                    {
                        IO.Remove(todelete);
                        Callback(o);
                    }
                }
                else
                {
                    // A failed unpack still removes the temporary files and calls Callback with
                    // null.
                    IO.Remove(todelete);
                    Callback(o);
                }
            });
    }
    #endregion
    #region DATA SHARING
    /// <summary>
    /// The same overwrite handling as ExportCmdPackage, applied to a stored view ID.
    /// </summary>
    public static void ExportDrtPackage(string drtID, string exportPath, ObjectMethod Callback, StringMethod progress = null, bool alwaysOverwrite = true, bool scuffled = false)
    {
        if (File.Exists(exportPath))
        {
            if (alwaysOverwrite)
            {
                File.Delete(exportPath);
                self.ExportDrtPackageSelf(drtID, exportPath, Callback, progress, scuffled);
            }
            else
            {
                PopUpYesNo.Create(string.Format("Plik {0} już istnieje. Nadpisać?", IO.GetFileName(exportPath)), null, () => {
                    self.ExportDrtPackageSelf(drtID, exportPath, Callback, progress, scuffled);
                });
            }
        }
        else
        {
            self.ExportDrtPackageSelf(drtID, exportPath, Callback, progress, scuffled);
        }
    }

    /// <summary>
    /// Does nothing, and never calls Callback, when the view ID is unknown.
    /// </summary>
    void ExportDrtPackageSelf(string drtID, string exportPath, ObjectMethod Callback, StringMethod progress, bool scuffled)
    {
        if (customData.views.ContainsKey(drtID))
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            
            //obrazki niestandardowe
            JSONObject jsonImages = new JSONObject();
            JSONObject jsonPictograms = new JSONObject();
            DataReferenceTree drt = customData.views[drtID];
            // Missing references are cleared before the view is serialized.
            drt.ClearMissings();
            parameters.Add("drtName", drt.Name);
            parameters.Add("drtCategory", drt.Category);
            parameters.Add("drt", drt.GetJson(false).ToString());
            HashSet<int> addedPictograms = new HashSet<int>();
            foreach (KeyValuePair<int, PictogramReference> r in drt.references)
            {
                Pictogram pictogram = r.Value.GetPictogram();

                // Each pictogram is exported once, even when several references point to it.
                if (!addedPictograms.Contains(pictogram.id))
                {
                    addedPictograms.Add(pictogram.id);
                    if (pictogram.IsCustom())
                    {
                        jsonPictograms.Add(pictogram.GetJson(true, true));
                        string imgName = pictogram.GetImage();
                        if (!string.IsNullOrEmpty(imgName))
                        {
                            ImageUtility.ImageSize size;
                            ImageUtility.GetBestImagePath(imgName, ImageUtility.ImageSize._1000, out size);
                            imgName = ImageUtility.GetLocalCustomImagePath(imgName, size);
                            // Unlike the command export, image paths here have no folder prefix,
                            // because the archive base below is the custom image folder itself.
                            jsonImages.Add(imgName);
                        }
                        else
                        {
                            jsonImages.Add("");
                        }
                    }
                }

            }
            parameters.Add("imgs", jsonImages.ToString());
            parameters.Add("pics", jsonPictograms.ToString());

            // Passes an empty file array when no images were collected.
            Archivizer.PackArchive(parameters, ImageUtility.CustomImagesPath, jsonImages.list != null? jsonImages.list.Select(p => p.str).ToArray(): new string[0], exportPath, progress, Callback, scuffled);
        }
    }

    /// <summary>
    /// Works like ImportCmdPackage, but creates a data view and resets each imported pictogram's
    /// image before loading any file.
    /// </summary>
    public static void ImportDrtPackage(string packagePath, ObjectMethod Callback, StringMethod progress = null, bool deletePckgWhenDone = true)
    {
        string importPath = Path.Combine(Application.persistentDataPath, "IMPORT");
        Archivizer.UnpackArchive(packagePath, importPath, progress,
            delegate (object o) {
                List<string> todelete = new List<string>() { importPath };
                if (deletePckgWhenDone)
                    todelete.Add(packagePath);
                bool imgsCreated = false;
                bool drtCreated = false;
                if (o != null)
                {
                    Dictionary<string, object> parameters = (o as ArchiveHeader).parameters;
                    //zapis pictogramów (obrazków nie)
                    JSONObject jsonImage = new JSONObject(parameters["imgs"] as string);
                    // The view name is also used as the name of the container pictogram and of the
                    // new view.
                    string importPictoName = parameters["drtName"] as string;
                    Dictionary<int, int> oldToNew = new Dictionary<int, int>();
                    JSONObject jsonPictograms = new JSONObject(parameters["pics"] as string);
                    if (jsonPictograms != null && jsonPictograms.list != null && jsonPictograms.list.Count > 0)
                    {
                        //wyodrębnmy piktogram pod którym będziemy tworzyć piktogramy
                        int importPictoID = AddPictogram(0);
                        pictograms[importPictoID].SetName(importPictoName);

                        int imgsImported = 0;
                        for (int i = 0; i < jsonPictograms.list.Count; i++)
                        {
                            int pictoID = (int)jsonPictograms.list[i]["id"].n;
                            if (!oldToNew.ContainsKey(pictoID))
                            {
                                int importedPictoID = pictograms[importPictoID].AddNewChild(jsonPictograms.list[i], null, false);
                                Pictogram importedPictogram = pictograms[importedPictoID];
                                // The image name copied from the package is cleared, so a
                                // pictogram whose file is skipped ends up with no image.
                                importedPictogram.image = null;
                                oldToNew.Add(pictoID, importedPictoID);
                                if (!string.IsNullOrEmpty(jsonImage.list[i].str) && IsInsideFolder(importPath, Path.Combine(importPath, jsonImage.list[i].str)))
                                {
                                    string imgPath = Path.Combine(importPath, jsonImage.list[i].str);

                                    IO.AddRequest(imgPath, delegate (byte[] bytes, object ob)
                                    {
                                        Texture2D tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                                        tex.LoadImage(bytes);
                                        ImageEditor.SetImage(importedPictogram, tex, delegate ()
                                        {
                                            imgsImported++;
                                            if (imgsImported >= jsonPictograms.list.Count)
                                            {
                                                imgsCreated = true;
                                                if (drtCreated)
                                                {
                                                    IO.Remove(todelete);
                                                    Callback(o);
                                                }
                                            }
                                        }, imgPath);
                                    });

                                }
                                else
                                {
                                    imgsImported++;
                                    if (imgsImported >= jsonPictograms.list.Count)
                                    {
                                        imgsCreated = true;
                                        if (drtCreated)
                                        {
                                            IO.Remove(todelete);
                                            Callback(o);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                imgsImported++;
                                if (imgsImported >= jsonPictograms.list.Count)
                                {
                                    imgsCreated = true;
                                    if (drtCreated)
                                    {
                                        IO.Remove(todelete);
                                        Callback(o);
                                    }
                                }
                            }
                        }

                        if (pictograms[importPictoID].Children.Count == 0)
                        {
                            RemovePictogram(importPictoID);
                        }
                    }
                    else
                    {
                        imgsCreated = true;
                    }

                    //zapis widoku
                    DataReferenceTree dataViewDrt = customData.AddNewView(new JSONObject(parameters["drt"] as string), importPictoName, parameters["drtCategory"] as string, false);
                    // References to imported pictograms are redirected to their new IDs; others
                    // are left as they are.
                    foreach (KeyValuePair<int, PictogramReference> r in dataViewDrt.references)
                    {
                        int pictoID = dataViewDrt.references[r.Key].pictogramID;
                        if (oldToNew.ContainsKey(pictoID))
                        {
                            dataViewDrt.references[r.Key].pictogramID = oldToNew[pictoID];
                        }
                    }
                    // The view is saved on its own, then a store-wide save is scheduled.
                    dataViewDrt.Save();
                    Save();
                    drtCreated = true;
                    // If all images were already set, the import completes here; otherwise the
                    // last image completion does it.
                    if (imgsCreated)
                    {
                        IO.Remove(todelete);
                        Callback(o);
                    }
                }
                else
                {
                    IO.Remove(todelete);
                    Callback(o);
                }
            });
    }



    #endregion
}
