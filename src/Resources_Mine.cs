/*
 * Builds the user's resource screen in Unity: local communication tables, expression structures
 * and custom pictograms come from local data, while own cloud resources, pending incoming shares
 * and accepted shares come from a server. Enable resets state, starts GetCloudStatus and builds
 * the local list. The cloud requests run as a chain: the status callback calls LoadCloud, whose
 * success calls LoadShared, which calls LoadSharedStepTwo; that last step hands the shared
 * cloudObjects list to the cloud InstancesCtrl. Every entry is a deferred factory that
 * instantiates a prefab and files it in resourcesGameObjects by type, and the search filter and
 * display toggle walk that registry. Contacts load on demand for sharing, and sharing or adding a
 * friend sends a push notification through OneSignal.
 */
using PELVIREX;
using UI = PELVIREX.UI;
using OneSignalPush.MiniJSON;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Resources_Mine : SubView
{
    /// <summary>
    /// Prefab carrying a UniversalResource. It is used for every local and cloud entry except
    /// incoming shares that are not yet accepted, which use resourceToShareAccept.
    /// </summary>
    public GameObject resPrefab;
    public GameObject breakPrefab;
    /// <summary>
    /// Each factory adds the object it creates to one of these two lists; Enable clears both before
    /// a new load.
    /// </summary>
    private List<GameObject> localContainerList = new List<GameObject>();
    private List<GameObject> cloudContainerList = new List<GameObject>();

    /// <summary>
    /// Prefab with a UniversalYesNo component, used in LoadShared for incoming shares that still
    /// await accept or decline.
    /// </summary>
    public GameObject resourceToShareAccept;
    public GameObject friendsPanel;
    public GameObject friendsShareButton;
    public GameObject contactPrefab;
    public Transform contactContainer;
    public Transform contactsPlaceholder;
    public Transform resourcesContainer;
    /// <summary>
    /// Registry of created entries keyed by resource type: 1 for tables, 2 for structures, 4 for
    /// pictograms in the local list, and the server's type parsed to int for cloud entries.
    /// OnSearchChange and ChangeDisplayType iterate it and skip destroyed objects, which Unity
    /// reports as null. Disable clears it.
    /// </summary>
    private Dictionary<int, List<GameObject>> resourcesGameObjects = new Dictionary<int, List<GameObject>>();

    /// <summary>
    /// Contacts chosen as share recipients. ShareResourceWithFriends sends one users[] field per
    /// element. LoadContacts, Disable and the end of a share attempt all empty it.
    /// </summary>
    public List<ClientShort> activeContacts = new List<ClientShort>();
    /// <summary>
    /// Id of the cloud resource picked through a Share action; it is sent as rID and reset to empty
    /// in Disable.
    /// </summary>
    string resourceToShare = "";

    public List<ContactUnit> contacts = new List<ContactUnit>();

    /// <summary>
    /// Handles to requests started by this view, kept so DisposeWWW can dispose them when the view
    /// opens or closes.
    /// </summary>
    private WWW cloudWWW, sharedInWWWaccepted, sharedInWWWnoaccepted, sharedOutWWW, contactsWWW, statusWWW;

    /// <summary>
    /// Reset to -1 in Enable.
    /// </summary>
    private int showOnlyType = -1;
    /// <summary>
    /// True shows entries as one-column rows and false shows a grid. Enable sets it to true, and
    /// ChangeDisplayType flips it.
    /// </summary>
    private bool displayAsList = true;
    /// <summary>
    /// Stored as a float so it can divide widths directly; it is cast to int where a
    /// GridLayoutGroup needs a column count.
    /// </summary>
    public float columnCount = 4;

    private static Resources_Mine instance;

    /// <summary>
    /// Lazily finds the component with FindObjectsOfTypeAll, which also returns inactive objects,
    /// so the view can be found while hidden. Indexing [0] throws if no such object exists.
    /// </summary>
    public static Resources_Mine Instance
    {
        get
        {
            if (instance == null)
            {
                instance = UnityEngine.Resources.FindObjectsOfTypeAll(typeof(Resources_Mine))[0] as Resources_Mine;
            }
            return instance;
        }
    }

    /// <summary>
    /// Disposes each stored request handle that is set. Enable runs it before starting new
    /// requests, and Disable runs it when the view closes.
    /// </summary>
    private void DisposeWWW()
    {
        if (cloudWWW != null) cloudWWW.Dispose();
        if (sharedInWWWaccepted != null) sharedInWWWaccepted.Dispose();
        if (sharedInWWWnoaccepted != null) sharedInWWWnoaccepted.Dispose();
        if (sharedOutWWW != null) sharedOutWWW.Dispose();
        if (contactsWWW != null) contactsWWW.Dispose();
        if (statusWWW != null) statusWWW.Dispose();
    }

    /// <summary>
    /// Appends to the list for the key, creating that list on first use. Example: two pictograms
    /// registered under key 4 give one entry, 4 → [a, b].
    /// </summary>
    private void AddResourceWithGameObjectToList(int key, GameObject go)
    {
        if (resourcesGameObjects.ContainsKey(key))
        {
            resourcesGameObjects[key].Add(go);
        }
        else
        {
            resourcesGameObjects.Add(key, new List<GameObject>() { go });
        }
    }

    public void ShowOnly(int type)
    {
    }

    public void ChangeDisplayType(bool initialize = false)
    {
        // Flips the mode, then forces list mode when initialize is true, so an initializing call
        // always ends in list layout whatever the previous state.
        displayAsList = !displayAsList;
        if (initialize)
        {
            displayAsList = true;
        }

        // Nothing changes unless both containers carry a GridLayoutGroup.
        if (localContainer.GetComponent<GridLayoutGroup>() != null && cloudContainer.GetComponent<GridLayoutGroup>() != null)
        {
            var localGridLay = localContainer.GetComponent<GridLayoutGroup>();
            var cloudGridLay = cloudContainer.GetComponent<GridLayoutGroup>();
            // Usable width is the parent width minus the local grid's left and right padding and
            // the spacing between columnCount columns. Example: width 800, padding 10 and 10,
            // spacing 20, 4 columns gives 800 − 20 − 60 = 720.
            float width = localContainer.parent.GetComponent<RectTransform>().rect.width - localGridLay.padding.left - localGridLay.padding.right - localGridLay.spacing.x * (columnCount - 1);
            float height = localContainer.parent.GetComponent<RectTransform>().rect.height;
            if (displayAsList)
            {
                localContainer.GetComponent<GridLayoutGroup>().constraintCount = 1;
                // In list mode each row takes the full usable width and one seventh of the parent
                // height. With the example above that is 720 wide, and 100 high for a parent 700
                // high.
                localContainer.GetComponent<GridLayoutGroup>().cellSize = new Vector2(width, height / 7.0f);
                cloudContainer.GetComponent<GridLayoutGroup>().constraintCount = 1;
                cloudContainer.GetComponent<GridLayoutGroup>().cellSize = new Vector2(width, height / 7.0f);
            }
            else
            {
                localContainer.GetComponent<GridLayoutGroup>().constraintCount = (int)columnCount;
                // In grid mode the width and the height are both split by columnCount. With the
                // example that is 180 wide and 175 high for a parent 700 high. The local grid's
                // padding and spacing also size the cloud grid.
                localContainer.GetComponent<GridLayoutGroup>().cellSize = new Vector2(width / columnCount, height / columnCount);
                cloudContainer.GetComponent<GridLayoutGroup>().constraintCount = (int)columnCount;
                cloudContainer.GetComponent<GridLayoutGroup>().cellSize = new Vector2(width / columnCount, height / columnCount);
            }
            // The per-entry change runs through CommonManager.Coroutine after the grid settings
            // are applied. It makes two passes so every entry has switched to list or grid before
            // any of them recomputes its layout.
            CommonManager.Coroutine(() =>
            {
                foreach (var v in resourcesGameObjects.Values)
                {
                    foreach (var go in v)
                    {
                        if (go != null)
                        {
                            var ur = go.GetComponent<UniversalResource>();
                            if (ur != null)
                            {
                                if (displayAsList)
                                {
                                    ur.DisplayAsList();
                                }
                                else
                                {
                                    ur.DisplayAsGrid();
                                }
                            }
                        }
                    }
                }
                // Second pass: RefreshLayout runs only after all entries have their new mode.
                foreach (var v in resourcesGameObjects.Values)
                {
                    foreach (var go in v)
                    {
                        if (go == null) continue;
                        var ur = go.GetComponent<UniversalResource>();
                        if (ur != null)
                        {
                            ur.RefreshLayout();
                        }
                    }
                }
            });
        }
    }

    public InputField searchIF;

    /// <summary>
    /// Filters every registered entry by its label text. string.Contains with a string is ordinal
    /// and case-sensitive, so "Dom" matches "Domek" but not "dom".
    /// </summary>
    public void OnSearchChange()
    {
        // An empty search shows every entry. The non-short-circuit | still evaluates Contains,
        // which is true for an empty string anyway.
        bool show_empty = string.IsNullOrEmpty(searchIF.text);


        foreach (var v in resourcesGameObjects.Values)
        {
            foreach(var go in v)
            {
                if (go == null) continue;
                var ur = go.GetComponent<UniversalResource>();
                if (ur != null)
                {
                    go.SetActive(ur.txt.text.Contains(searchIF.text) | show_empty);
                }
            }
        }
    }

    public override void Enable()
    {
        // Order matters here: state resets and the dispose happen before the new requests start,
        // so handles from a previous opening are replaced only after they are disposed.
        base.Enable();
        showOnlyType = -1;
        displayAsList = true;
        searchIF.text = ""; // resetowanie filtra wyszukiwania
        // tempSpace is the running total of cloud sizes that LoadCloud and LoadSharedStepTwo add
        // to. Without this reset the totals would carry over between openings and entries would be
        // marked unavailable too early.
        tempSpace = 0;

        // The corner loader stays visible until LoadSharedStepTwo finishes the cloud chain, or
        // until Disable.
        StaticElements.Instance.cornerLoader.SetActive(true);
        friendID.text = $"{TextTranslationModule.GetWord("Klucz")}: <b>{UserConfig.USER_FRIEND_KEY}</b>";
        DisposeWWW();
        localContainerList.Clear();
        cloudContainerList.Clear();
        // GetCloudStatus only starts a request; LoadLocal then builds the local list without
        // waiting for the cloud answers.
        GetCloudStatus();
        LoadLocal();
    }

    public override void Disable()
    {
        base.Disable();
        // Teardown mirrors Enable. Pending requests are disposed, the friend panel is closed, and
        // the selection and share target are cleared.
        resourceToShare = "";
        StaticElements.Instance.cornerLoader.SetActive(false);
        DisposeWWW();
        DisableFriends();
        activeContacts.Clear();
        // StopCoroutine with a string stops only a coroutine that was started by the same name.
        StopCoroutine("DelayedDisplayUpdate");

        // Both InstancesCtrl components drop their instances, then the garbage categories holding
        // registered entries and contacts are cleared, and finally the type registry is emptied.
        localContainer.parent.GetComponent<InstancesCtrl>().Clear();
        cloudContainer.parent.GetComponent<InstancesCtrl>().Clear();

        Garbage.Instance.ClearCategory("localResources");
        Garbage.Instance.ClearCategory("contacts");
        resourcesGameObjects.Clear();
    }

    /// <summary>
    /// Reloads contacts each time the panel opens. The share argument decides whether the share
    /// button is shown; the cloud Share actions pass true.
    /// </summary>
    public void EnableFriends(bool share)
    {
        LoadContacts();
        friendsPanel.SetActive(true);
        friendsShareButton.SetActive(share);
    }

    public void DisableFriends()
    {
        // Contact objects are cleared through their garbage category before the panel hides, so
        // the next opening rebuilds them from a fresh request.
        Garbage.Instance.ClearCategory("contacts");
        friendsShareButton.SetActive(false);
        friendsPanel.SetActive(false);
    }

    // Udostępnienie zasobu wybranym przyjaciołom z listy.
    public void ShareResourceWithFriends()
    {
        // Needs at least one selected contact; otherwise only a warning dialog appears. The form
        // carries rID and one users[] field per contact.
        if (activeContacts.Count > 0)
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("rID", resourceToShare);
            foreach (var v in activeContacts)
            {
                wwwForm.AddField("users[]", v.id);
            }
            ServerManager.SendForm(wwwForm, "http://cloudhost.example/wim/api/get?method=ShareResource", callback: (success, data) =>
            {
                if (success)
                {
                    // On success each selected contact's onesignal id becomes a push recipient.
                    List<string> onesignals = new List<string>();
                    activeContacts.ForEach(obj => onesignals.Add(obj.onesignal));
                    // Tworzenie nowego słownika i kodów języków
                    Dictionary<string, string> messages = new Dictionary<string, string>();
                    // Builds one message per available language, keyed by that language's langCode
                    // and filled with the sender's name from settings. Dictionary.Add throws if
                    // two languages give the same langCode.
                    List<string> languages = Lang.GetAvailableLanguages();
                    for (int i = 0; i < languages.Count; i++)
                    {
                        messages.Add(Lang.GetFromOldDictionary("langCode", Lang.CaseType.original, languages[i]), string.Format(TextTranslationModule.GetWordInLanguage("Twój przyjaciel ({0}) udostępnił Ci zasób.", languages[i]), Settings.GetInputFieldObj("name").GetValue()));
                    }
                    // The from and fromName extras travel with the notification; the receive
                    // handlers read fromName to label their toast.
                    OneSignalManager.SendNotification(messages, Config_CYRORIX.NotifyType.SharedResource, onesignals
                        , new Dictionary<string, object>() { { "from", UserConfig.USER_ID }, { "fromName", Settings.GetInputFieldObj("name").GetValue() } }
                    );

                    UI.Dialogs.Information.Create("Sukces", "Udostępniono element.");
                }
                else
                {
                    UI.Dialogs.Information.Create("Uwaga", "Nie udało się pobrać zasobów.");
                }
                // The panel closes and the selection clears after both success and failure, so a
                // retry starts with no contacts chosen.
                DisableFriends();
                activeContacts.Clear();
            }, category: "cloud");
        }
        else
        {
            UI.Dialogs.Information.Create("Uwaga", "Wybierz najpierw kontakty którym udostępnisz zasoby.");
        }
    }

    public void NotificationOpenedSharedRes(OSNotification notification)
    {
        // Acts only when this view is not already active.
        if (!IsActive())
        {
            CommonManager.Coroutine(() =>
            {
                // While View_Login.loading is set the lambda returns true without switching views.
                // Once loading is done it switches views and returns false.
                if (View_Login.loading)
                {
                    return true;
                }
                var txt = "pleaseWait".LangGet();
                LoadBar.Run(txt);
                // Disabling the current view and enabling the resources view each sit in their own
                // try block, so a failure in the first does not block the second. The load bar is
                // stopped with the same text it was started with.
                try
                {
                    View_LeftMenu.Instance.GetCurrentView().Disable();
                }
                catch (Exception e_)
                {
                    Debug.Log("Cannot disable View_LeftMenu view");
                }
                try
                {
                    View_Resources.Instance.Enable();
                }
                catch (Exception e)
                {
                    Debug.Log("Cannot enable Resource view");
                }
                LoadBar.Stop(txt);
                return false;
            });
        }
    }

    public void NotificationReceivedSharedRes(OSNotification notification)
    {
        // The toast names the sender when the payload has fromName and otherwise shows the bare
        // message.
        UI.Dialogs.Toast.Create(notification.payload.additionalData.ContainsKey("fromName") ? string.Format(TextTranslationModule.GetWord("Masz nowe udostępnienie") + " [{0}]", notification.payload.additionalData["fromName"].ToString()) : TextTranslationModule.GetWord("Masz nowe udostępnienie"), false);
        // When the view is open, it is rebuilt through View_Resources so the new share appears.
        if (IsActive())
        {
            View_Resources.Instance.Clear();
            View_Resources.Instance.EnableLocal();
        }
    }



    public void NotificationOpenedNewFriend(OSNotification notification)
    {
        // Opening a new-friend notification is handed to the ChatController on View_Resources'
        // mailer object.
        View_Resources.Instance.mailer.gameObject.GetComponent<ChatController>().NotificationOpened(notification);
    }

    public void NotificationReceivedNewFriend(OSNotification notification)
    {
        UI.Dialogs.Toast.Create(notification.payload.additionalData.ContainsKey("fromName") ? string.Format(TextTranslationModule.GetWord("Masz nowego znajomego") + " [{0}]", notification.payload.additionalData["fromName"].ToString()) : TextTranslationModule.GetWord("Masz nowego znajomego"), false);
    }


    public void AddFriend()
    {
        // Asks for a friend's private key and posts it as client_key together with the user's id
        // as cid. AddFriendCallback handles the reply.
        UI.Dialogs.PopUpText.Create("Podaj prywatny klucz", "Klucz...", null, (text) =>
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("client_key", text);
            wwwForm.AddField("cid", UserConfig.USER_ID);
            ServerManager.SendForm(wwwForm, "http://www.contacthost.example/api/get?method=AddFriend", callback: AddFriendCallback, category: "cloud");
        });
    }

    public void AddFriendCallback(bool success, object data)
    {
        // success reports whether the request went through; the server's own result is read from
        // the ServerAnswer code. This endpoint uses 200 for success, while the cloud endpoints in
        // this class check for 100.
        if (success)
        {
            ServerAnswer sa = new ServerAnswer(data.ToString());
            if (sa.code == 200)
            {
                ServerStatistics.Instance.AddStatistic("friend_add");

                // Shows the added friend's name from the answer for 2 seconds.
                UI.Dialogs.FastInfo.Create(TextTranslationModule.GetWord("Dodano przyjaciela ") + sa.data["name"].str
                    , Color.white, 2f);
                // The contact objects are cleared before LoadContacts rebuilds the list with the
                // new friend.
                Garbage.Instance.ClearCategory("contacts");
                LoadContacts();

                // The new friend gets a push notification only if the answer carries their
                // onesignal id. The message map is built per language, the same way as for a
                // share.
                if (sa.data.HasField("onesignal"))
                {
                    List<string> recipents = new List<string>() { sa.data["onesignal"].str };
                    // Tworzenie nowego słownika i kodów języków
                    Dictionary<string, string> messages = new Dictionary<string, string>();
                    List<string> languages = Lang.GetAvailableLanguages();
                    for (int i = 0; i < languages.Count; i++)
                    {
                        messages.Add(Lang.GetFromOldDictionary("langCode", Lang.CaseType.original, languages[i]), string.Format(TextTranslationModule.GetWordInLanguage("Użytkownik ({0}) dodał Cię do znajomych.", languages[i]), Settings.GetInputFieldObj("name").GetValue()));
                    }
                    OneSignalManager.SendNotification(messages, Config_CYRORIX.NotifyType.NewFriend, recipents
                        , new Dictionary<string, object>() { { "from", UserConfig.USER_ID }, { "fromName", Settings.GetInputFieldObj("name").GetValue() } });
                }
            }
            else
            {
                // A missing key gets a fixed message; any other server message is passed through
                // translation as it stands.
                if (sa.message == "ERR_NO_CLIENTS_WITH_KEY")
                {
                    UI.Dialogs.Information.Create("Błąd bazy", TextTranslationModule.GetWord("Brak użytkownika z podanym kluczem."));
                }
                else
                {
                    UI.Dialogs.Information.Create("Błąd bazy", TextTranslationModule.GetWord(sa.message));
                }
            }
        }
        else
        {
            // When the request itself fails, the raw response data is shown.
            UI.Dialogs.Information.Create("Błąd serwera!", data.ToString());
        }
    }

    private void GetCloudStatus()
    {
        // Asks the server for the user's quota. LoadCloud runs at the end of the callback whatever
        // the outcome, so the resource list still loads when the status fails.
        statusWWW = ServerManager.SendField("id", UserConfig.USER_ID.ToString(), "http://cloudhost.example/wim/api/get?method=GetCloudStatus", callback: (success, data) =>
        {
            if (success)
            {
                ServerAnswer sa = new ServerAnswer(data.ToString());
                if (sa.code == 100)
                {
                    // Sizes arrive as strings and are parsed with the invariant culture, so "1.5"
                    // reads the same on devices whose locale uses a decimal comma.
                    maxSpace = float.Parse(sa.data["maxSpace"].str, CultureInfo.InvariantCulture);
                    usedSpace = float.Parse(sa.data["space"].str, CultureInfo.InvariantCulture);
                    float messSpace = float.Parse(sa.data["messages_space"].str, CultureInfo.InvariantCulture);
                    // Example: space 250 and maxSpace 1000 give 25, shown as "25" by the F0
                    // format.
                    float percent = (usedSpace / maxSpace) * 100;

                    // The resource share of the usage is the used space minus messages_space. With
                    // 250 used and 50 for messages, resources get 200.
                    cloudText.text = string.Format(TextTranslationModule.GetWord("Wykorzystano {0}% ({1}) z {2}. {3} - zasoby, {4} - wiadomości."), percent.ToString("F0"), usedSpace.GetMemoryFormat(), maxSpace.GetMemoryFormat(), (usedSpace - messSpace).GetMemoryFormat(), messSpace.GetMemoryFormat());
                    // Image.fillAmount is clamped to 0..1, so usage above the quota shows as a
                    // full bar.
                    cloudBar.fillAmount = usedSpace / maxSpace;
                }
            }
            else
            {
                UI.Dialogs.Information.Create("Uwaga", "Nie udało się pobrać statusu chmury.");
            }
            LoadCloud();
        }, category: "cloud");
    }

    /// <summary>
    /// Creates a section header in the container and registers it under localResources, so
    /// Disable's ClearCategory removes it.
    /// </summary>
    private void AddBreak(string s, Transform container, VoidMethod click = null)
    {
        var br = Instantiate(breakPrefab, container);
        br.GetComponent<UniversalBreak>().Init(s, click);
        Garbage.Instance.AddTrash("localResources", br.GetComponent<IClear>());
    }

    public Transform localContainer, cloudContainer, sharedToContainer;

    public UniversalBreak cloudBreak, localBreak, sharedToBreak, sharedMeBreak;

    public Text friendID, cloudText;
    public Image cloudBar;

    /// <summary>
    /// maxSpace and usedSpace come from the latest cloud status; tempSpace is the running total
    /// that the cloud list builders use.
    /// </summary>
    public float maxSpace, usedSpace, tempSpace = 0;

    private void LoadLocal()
    {
        // Each InstObject wraps a factory that creates one entry when InstancesCtrl calls it.
        // Table entries are collected first, then structures, then pictograms.
        List<InstancesCtrl.InstObject> instObjects = new List<InstancesCtrl.InstObject>();
        foreach (CommandView cv in UserConfig.GetCommunicationTables())
        {
            instObjects.Add(new InstancesCtrl.InstObject(() =>
            {
                long size = 0;
                // The size shown on the entry is taken when the factory runs, not when the list is
                // built.
                size = cv.GetSize();
                var res = Instantiate(resPrefab, localContainer);
                localContainerList.Add(res);
                res.GetComponent<UniversalResource>().Init(cv.name, size.ToString(), () =>
                {
                    UI.Dialogs.PopUpYesNo.Create("Chcesz umieścić zasób w chmurze?", null, () =>
                    {
                        var name = cv.name;
                        // The description is the category name followed by one " - command" line
                        // per command in the table.
                        var description = "Tablica komunikacyjna z kategorii " + name + " przygotowanymi wyrażeniami.\nZawiera wyrażenia:";

                        foreach (CommandPictogram cp in cv.commands)
                        {
                            description += "\n - " + cp.command;
                        }

                        LoadBar.Run("exporting".LangGet(Lang.CaseType.Firstletter));
                        // Uploading a table exports it to a fixed temporary file, reads that
                        // file's bytes and sends them as resource type 1 with file type "4". The
                        // long size is cast to int for the upload.
                        Data.ExportCmdPackage(cv, Path.Combine(Application.persistentDataPath, "tempCommunicationTable.gzip"), Callback: (o) =>
                        {
                            View_Resources.Instance.SendResourceToServer(name, description, 1, IO.BytesFromFile(Path.Combine(Application.persistentDataPath, "tempCommunicationTable.gzip")), "Tablica", "4", callback: (b) =>
                            {
                                if (b)
                                {
                                    // The temporary export is deleted after success and after
                                    // failure. On success the whole resources view is rebuilt so
                                    // the new cloud item shows.
                                    if (File.Exists(Path.Combine(Application.persistentDataPath, "tempCommunicationTable.gzip")))
                                    {
                                        File.Delete(Path.Combine(Application.persistentDataPath, "tempCommunicationTable.gzip"));
                                    }
                                    View_Resources.Instance.Clear();
                                    View_Resources.Instance.EnableLocal();
                                }
                                else
                                {
                                    if (File.Exists(Path.Combine(Application.persistentDataPath, "tempCommunicationTable.gzip")))
                                    {
                                        File.Delete(Path.Combine(Application.persistentDataPath, "tempCommunicationTable.gzip"));
                                    }
                                    UI.Dialogs.Information.Create("Uwaga", "Nie wysłano tablicy.");
                                }
                            }, (int)size);
                            LoadBar.Stop();
                        }, scuffled: true);
                    });
                }, StaticElements.Instance.tablicaSprite);
                AddResourceWithGameObjectToList(1, res);
                return res;
            }));
        }

        // One entry per stored view id; structures follow the same confirm, export and upload path
        // with their own temporary file and resource type 2.
        foreach (string id in Data.GetViewsIDs())
        {
            instObjects.Add(new InstancesCtrl.InstObject(() =>
            {
                var res = Instantiate(resPrefab, localContainer);
                localContainerList.Add(res);
                res.transform.localScale = Vector3.one;
                DataReferenceTree drt = Data.GetView(id);
                long size = drt.GetSize();

                res.GetComponent<UniversalResource>().Init(drt.Name, size.ToString(), () =>
                {
                    UI.Dialogs.PopUpYesNo.Create("Chcesz umieścić zasób w chmurze?", null, () =>
                    {
                        var name = drt.Name;
                        var description = "Struktura wyrażeń " + name + " z przygotowanymi katalogami i piktogramami.\nZawiera m.in. katalogi:";

                        LoadBar.Run("exporting".LangGet(Lang.CaseType.Firstletter));
                        // The structure upload deletes its temporary file and refreshes the view
                        // only on success; on failure it shows a message.
                        Data.ExportDrtPackage(id, Path.Combine(Application.persistentDataPath, "tempBook.gzip"), Callback: (o) =>
                        {
                            View_Resources.Instance.SendResourceToServer(name, description, 2, IO.BytesFromFile(Path.Combine(Application.persistentDataPath, "tempBook.gzip")), "Struktura", "4", callback: (b) =>
                            {
                                if (b)
                                {
                                    if (File.Exists(Path.Combine(Application.persistentDataPath, "tempBook.gzip")))
                                    {
                                        File.Delete(Path.Combine(Application.persistentDataPath, "tempBook.gzip"));
                                    }
                                    View_Resources.Instance.Clear();
                                    View_Resources.Instance.EnableLocal();
                                }
                                else
                                {
                                    UI.Dialogs.Information.Create("Uwaga", "Nie wysłano struktury.");
                                }
                            }, (int)size);
                            LoadBar.Stop();
                        }, scuffled: true);
                    });
                }, StaticElements.Instance.strukturaSprite);
                AddResourceWithGameObjectToList(2, res);
                return res;
            }));
        }

        foreach (Pictogram p in Data.customData.customPictograms.Values)
        {
            // Only custom pictograms that have an image get an entry.
            if (p.GetImage() != null)
            {
                instObjects.Add(new InstancesCtrl.InstObject(() =>
                {
                    var res = Instantiate(resPrefab);
                    res.transform.localScale = Vector3.one;

                    localContainerList.Add(res);

                    // The displayed size is the byte size of the pictogram JSON plus its smallest
                    // and its biggest stored image.
                    int size = 0;
                    var json = p.GetJson(true, true).ToString();
                    size += (int)json.GetSizeOf();
                    size += p.GetSmllstImgSize();
                    size += p.GetBgstImgSize();

                    res.GetComponent<UniversalResource>().Init(p.GetName(), size.ToString(), () =>
                    {
                        UI.Dialogs.PopUpYesNo.Create("Chcesz umieścić zasób w chmurze?", null, () =>
                        {
                            var bytes50 = IO.BytesFromFile(ImageUtility.GetBestImagePath(p.GetImage(), ImageUtility.ImageSize._50));
                            var byteFull = IO.BytesFromFile(ImageUtility.GetBestImagePath(p.GetImage(), ImageUtility.ImageSize._700));
                            string descr, name = p.GetName();
                            descr = "Piktogram " + name;

                            // A pictogram uploads as three files: its JSON, a thumbnail at size 50
                            // and a full image at size 700. The thumbnail's type "3" is the one
                            // GetSpriteFromResource later looks for to show a cloud pictogram.
                            List<ResourceFileServer> files = new List<ResourceFileServer>()
                            {
                                new ResourceFileServer(json.ToBytesSerialize(), "Struktura piktogramu", "2"),
                                new ResourceFileServer(bytes50, "Miniatura", "3"),
                                new ResourceFileServer(byteFull, "Pełny rozmiar", "1")
                            };

                            View_Resources.Instance.SendResourceToServer(name, descr, 4, files, callback: (b) =>
                            {
                                if (b)
                                {
                                    View_Resources.Instance.Clear();
                                    View_Resources.Instance.EnableLocal();
                                }
                                else
                                {
                                    UI.Dialogs.Information.Create("Błąd", "Nie wysłano struktury.");
                                }
                            }, size);
                        });
                    }, null);
                    // The thumbnail loads asynchronously. The res null check covers an entry
                    // destroyed before the bytes arrive, since Unity's == null is true for
                    // destroyed objects.
                    ImageUtility.GetTextureSeparated(p, (bytes, o) =>
                    {
                        if (bytes != null && res != null)
                        {
                            // The 2×2 texture is only a starting size; LoadImage resizes it to the
                            // decoded image.
                            Texture2D tex = new Texture2D(2, 2);
                            tex.LoadImage(bytes);
                            res.GetComponent<UniversalResource>().externalImage = true;
                            res.GetComponent<UniversalResource>().img.sprite = tex.ToSprite();
                            res.GetComponent<UniversalResource>().img.enabled = true;
                        }
                    }, ImageUtility.ImageSize._50);
                    AddResourceWithGameObjectToList(4, res);
                    return res;
                }));
            }
        }

        // The local InstancesCtrl gets every collected factory at once.
        localContainer.parent.GetComponent<InstancesCtrl>().Init(instObjects, 1, localContainer.GetComponent<LayoutGroup>());

        // The resources container's layout is rebuilt in the next frame, after the new entries
        // exist.
        Extensions.ForceRebuildLayoutImmediateInNextFrame(resourcesContainer.GetComponent<RectTransform>().GetComponent<RectTransform>());
    }

    /// <summary>
    /// Creates 100 placeholder entries with empty click handlers, only while the view's object is
    /// active. They are registered under localResources so Disable removes them.
    /// </summary>
    public void ScrollTest()
    {
        if (gameObject.activeSelf)
        {
            for (int i = 0; i < 100; i++)
            {
                var res = Instantiate(resPrefab, localContainer);
                res.transform.localScale = Vector3.one;
                res.GetComponent<UniversalResource>().Init("test", "0", () =>
                {
                    return;
                });
                Garbage.Instance.AddTrash("localResources", res.GetComponent<IClear>());
            }
        }
    }

    /// <summary>
    /// Shared by the three cloud loaders. LoadCloud clears it, LoadShared and LoadSharedStepTwo
    /// append to it, and LoadSharedStepTwo passes it to InstancesCtrl. The order is own resources,
    /// then pending shares, then accepted shares.
    /// </summary>
    private List<InstancesCtrl.InstObject> cloudObjects = new List<InstancesCtrl.InstObject>();

    private void LoadCloud()
    {
        // Clearing happens here only, which is why the chain must start at LoadCloud.
        cloudObjects.Clear();
        cloudWWW = ServerManager.SendField("id", UserConfig.USER_ID.ToString(), "http://cloudhost.example/wim/api/get?method=GetMyResources", callback: (success, data) =>
        {
            if (success)
            {
                ServerAnswer sa = new ServerAnswer(data.ToString());
                if (sa.code == 100)
                {
                    if (sa.data.IsArray)
                    {
                        foreach (JSONObject j in sa.data.list)
                        {
                            var rj = new ServerResource(j);
                            // tempSpace adds sizes in response order. spaceSoFar copies the total
                            // for this one item, so each factory compares its own cumulative size
                            // rather than the final sum.
                            tempSpace += float.Parse(rj.size, CultureInfo.InvariantCulture);
                            float spaceSoFar = tempSpace;
                            cloudObjects.Add(new InstancesCtrl.InstObject(() =>
                            {
                                var res = Instantiate(resPrefab, cloudContainer);
                                res.transform.localScale = Vector3.one;
                                cloudContainerList.Add(res);
                                string name = rj.name;
                                // Example: maxSpace 100 and items of 60, 30 and 20 give totals of
                                // 60, 90 and 110. Only the third is labelled unavailable and
                                // flagged overSpace, which blocks its Download and Share actions.
                                if (spaceSoFar > maxSpace)
                                {
                                    name += $" ({TextTranslationModule.GetWord("niedostępne")})";
                                    rj.overSpace = true;
                                }

                                res.GetComponent<UniversalResource>().Init(name, rj.size, () =>
                                {
                                    ChoiceCloud(rj);
                                });

                                GetSpriteFromResource(rj, res.GetComponent<UniversalResource>());
                                // The server's type string becomes the registry key; int.Parse
                                // throws on a value that is not an integer.
                                AddResourceWithGameObjectToList(int.Parse(rj.type), res);
                                Garbage.Instance.AddTrash("localResources", res.GetComponent<IClear>());
                                return res;
                            }));
                        }
                        Extensions.ForceRebuildLayoutImmediateInNextFrame(resourcesContainer.GetComponent<RectTransform>().GetComponent<RectTransform>());
                    }
                }
                // The chain continues to LoadShared only when the request succeeded; a failed
                // request shows a warning instead.
                LoadShared();
            }
            else
            {
                UI.Dialogs.Information.Create("Uwaga", "Nie udało się pobrać zasobów.");
            }
        }, category: "cloud");
    }

    public void LoadContacts()
    {
        // Any previous selection is dropped before the contacts are reloaded.
        activeContacts.Clear();
        contactsWWW = ServerManager.SendField("cid", UserConfig.USER_ID.ToString(), "http://www.contacthost.example/api/get?method=GetMyFriends", callback: (success, data) =>
        {
            if (success)
            {
                // On success the placeholder hides, and contacts are built only when the Data
                // field of the JSON is an array.
                contactsPlaceholder.gameObject.SetActive(false);
                JSONObject js = new JSONObject(data.ToString());
                if (js.GetField("Data").IsArray)
                {
                    InstantiateContacts(js.GetField("Data").list);
                }
            }
            else
            {
                UI.Dialogs.Information.Create("Uwaga", "Nie udało się pobrać kontaktów.");
                contactsPlaceholder.gameObject.SetActive(true);
            }
        }, category: "cloud");
    }

    public void InstantiateContacts(List<JSONObject> list)
    {
        // The previous contact components and objects are dropped before rebuilding, even when
        // list is null.
        contacts.Clear();
        Garbage.Instance.ClearCategory("contacts");
        List<string> avatarsNames = new List<string>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var j = list[i];
                // The user's own record is skipped.
                if (j["id"].str != UserConfig.USER_ID.ToString())
                {
                    var res = Instantiate(contactPrefab, contactContainer);
                    res.SetActive(true);
                    // An avatar is queued for download only when the record names one and no
                    // cached file named after the contact's id with .png exists in avatarPath.
                    if (((
                            !string.IsNullOrEmpty(j["avatar"].str))
                            && (!File.Exists(UserConfig.avatarPath + j["id"].str + ".png"))
                    ))
                    {
                        avatarsNames.Add(j["avatar"].str);
                    }
                    res.GetComponent<ContactUnit>().Initialize(j, false, false);
                    contacts.Add(res.GetComponent<ContactUnit>());
                    Garbage.Instance.AddTrash("contacts", res.GetComponent<IClear>());
                }
            }
            // All missing avatars download in one call, and every contact loads its avatar after
            // it finishes. With nothing to fetch they load at once from the cache.
            if (avatarsNames.Count > 0)
            {
                ServerManager.Download(avatarsNames, "http://www.contacthost.example/files/contacts/", UserConfig.avatarPath, (b) => { contacts.ForEach(o => o.LoadAvatar()); });
            }
            else
            {
                contacts.ForEach(o => o.LoadAvatar());
            }
        }
    }

    private void LoadShared()
    {
        // Incoming shares not yet accepted. They do not add to tempSpace, so they never push later
        // items over the limit.
        sharedInWWWnoaccepted = ServerManager.SendField("id", UserConfig.USER_ID.ToString(), "http://cloudhost.example/wim/api/get?method=GetSharedWithMeNoAccepted", callback: (success, data) =>
        {
            if (success)
            {
                ServerAnswer sa = new ServerAnswer(data.ToString());
                if (sa.code == 100)
                {
                    if (sa.data.IsArray)
                    {
                        foreach (JSONObject j in sa.data.list)
                        {
                            var rj = new ServerResource(j);
                            cloudObjects.Add(new InstancesCtrl.InstObject(() =>
                            {
                                var res = Instantiate(resourceToShareAccept, cloudContainer);
                                cloudContainerList.Add(res);
                                res.GetComponent<UniversalYesNo>().Initialize(j["name"].str, j["size"].str, () =>
                                {
                                    UI.Dialogs.PopUpYesNo.Create("Zaakceptować udostępniamy zasób?", null, () =>
                                    {

                                        // Accepting is refused when it would exceed the quota.
                                        // Example: usedSpace 900, maxSpace 1000 and a share of 150
                                        // give 1050, so it is refused.
                                        if (usedSpace + float.Parse(rj.size, CultureInfo.InvariantCulture) > maxSpace)
                                        {
                                            UI.Dialogs.Information.Create("Uwaga!", "Brak wolnego miejsca w chmurze.");
                                        }
                                        else
                                        {
                                            WWWForm wwwForm = new WWWForm();
                                            wwwForm.AddField("resourceID", j["id"].str);
                                            wwwForm.AddField("userID", UserConfig.USER_ID);
                                            // Accept and decline both send resourceID and userID,
                                            // and on success rebuild the view through
                                            // View_Resources.
                                            ServerManager.SendForm(wwwForm, "http://cloudhost.example/wim/api/get?method=AcceptShared", callback: (success1, data1) =>
                                            {
                                                if (success1)
                                                {
                                                    View_Resources.Instance.Clear();
                                                    View_Resources.Instance.EnableLocal();
                                                }
                                            }, category: "cloud");
                                        }
                                    });
                                }, () =>
                                {
                                    UI.Dialogs.PopUpYesNo.Create("Odczucić udostępniamy zasób?", null, () =>
                                    {
                                        WWWForm wwwForm = new WWWForm();
                                        wwwForm.AddField("resourceID", j["id"].str);
                                        wwwForm.AddField("userID", UserConfig.USER_ID);
                                        ServerManager.SendForm(wwwForm, "http://cloudhost.example/wim/api/get?method=DeclineShared", callback: (success1, data1) =>
                                        {
                                            if (success1)
                                            {
                                                View_Resources.Instance.Clear();
                                                View_Resources.Instance.EnableLocal();
                                            }
                                        }, category: "cloud");
                                    });
                                });
                                GetSpriteFromResource(rj, res.GetComponent<UniversalResource>());
                                AddResourceWithGameObjectToList(int.Parse(rj.type), res);
                                Garbage.Instance.AddTrash("localResources", res.GetComponent<IClear>());
                                return res;
                            }));
                        }
                    }
                }
            }
            else
            {
                UI.Dialogs.Information.Create("Uwaga", "Nie udało się pobrać zasobów.");
            }
            // The next step runs whether this request succeeded or failed, so accepted shares and
            // the final list setup always follow.
            LoadSharedStepTwo();
            LoadBar.Stop();
        }, category: "cloud");
    }

    public void LoadSharedStepTwo()
    {
        // Accepted shares are added after own resources, so their running totals include
        // everything the user owns.
        sharedInWWWaccepted = ServerManager.SendField("id", UserConfig.USER_ID.ToString(), "http://cloudhost.example/wim/api/get?method=GetSharedWithMe", callback: (success, data) =>
        {
            if (success)
            {
                ServerAnswer sa = new ServerAnswer(data.ToString());
                if (sa.code == 100)
                {
                    if (sa.data.IsArray)
                    {
                        foreach (JSONObject j in sa.data.list)
                        {
                            var rj = new ServerResource(j);
                            // The same cumulative rule as in LoadCloud applies: each item is
                            // marked unavailable once the running total passes maxSpace.
                            tempSpace += float.Parse(j["size"].str, CultureInfo.InvariantCulture);
                            float spaceSoFar = tempSpace;
                            cloudObjects.Add(new InstancesCtrl.InstObject(() =>
                            {
                                var res = Instantiate(resPrefab, cloudContainer);
                                cloudContainerList.Add(res);
                                res.transform.localScale = Vector3.one;
                                string name = j["name"].str;
                                if (spaceSoFar > maxSpace)
                                {
                                    name += " (niedostępne)";
                                    rj.overSpace = true;
                                }
                                res.GetComponent<UniversalResource>().Init(name, j["size"].str, () =>
                                {
                                    EnumChoice download = new EnumChoice(TextTranslationModule.GetWord("Pobierz"), () =>
                                    {
                                        if (rj.overSpace)
                                        {
                                            ServerStatistics.Instance.AddStatistic("no_cloud_space");
                                            UI.Dialogs.Information.Create("Uwaga!", "Element przekracza wielkość dostępnego miejsca na chmurze. Usuń niepotrzebne rzeczy lub zwiększ rozmiar chmury.");
                                        }
                                        else
                                        {
                                            UI.Dialogs.PopUpYesNo.Create("Czy napewno chcesz pobrać element z serwera?", null, () =>
                                            {
                                                // Download starts only when the resource lists at
                                                // least one file.
                                                if (rj.files.Count > 0)
                                                {
                                                    View_Resources.Instance.DownloadResourceFromServer(rj, (b) =>
                                                    {
                                                        if (b)
                                                        {
                                                            UI.Dialogs.Information.Create("Sukces", "Dodano nowy element.");
                                                            View_Resources.Instance.Clear();
                                                            View_Resources.Instance.EnableLocal();
                                                        }
                                                    });
                                                }
                                            });
                                        }
                                    });
                                    EnumChoice share = new EnumChoice(TextTranslationModule.GetWord("Udostępnij"), () =>
                                    {
                                        if (rj.overSpace)
                                        {
                                            UI.Dialogs.Information.Create("Uwaga!", "Element przekracza wielkość dostępnego miejsca na chmurze. Usuń niepotrzebne rzeczy lub zwiększ rozmiar chmury.");
                                        }
                                        else
                                        {
                                            resourceToShare = rj.id;
                                            EnableFriends(true);
                                        }
                                    });
                                    // For a shared item, Delete calls DeclineShared, which removes
                                    // the share from this user's list; own resources use
                                    // DeleteResource in ChoiceCloud.
                                    EnumChoice delete = new EnumChoice(TextTranslationModule.GetWord("Usuń"), () =>
                                    {
                                        UI.Dialogs.PopUpYesNo.Create("Czy napewno chcesz usunąć element z listy?", null, () =>
                                        {
                                            WWWForm wwwForm = new WWWForm();
                                            wwwForm.AddField("userID", UserConfig.USER_ID);
                                            wwwForm.AddField("resourceID", rj.id);
                                            ServerManager.SendForm(wwwForm, "http://cloudhost.example/wim/api/get?method=DeclineShared", callback: (success1, data1) =>
                                            {
                                                if (success1)
                                                {
                                                    UI.Dialogs.Information.Create("Sukces", "Usunięto element.");
                                                    View_Resources.Instance.Clear();
                                                    View_Resources.Instance.EnableLocal();
                                                }
                                            }, category: "cloud");
                                        });
                                    });
                                    UI.ListController.Create("Wybierz akcję", ListElementsFromEnumChoice(new List<EnumChoice>() { download, share, delete }));
                                });
                                GetSpriteFromResource(rj, res.GetComponent<UniversalResource>());
                                AddResourceWithGameObjectToList(int.Parse(rj.type), res);
                                Garbage.Instance.AddTrash("localResources", res.GetComponent<IClear>());
                                return res;
                            }));
                        }
                    }
                }
            }
            else
            {
                UI.Dialogs.Information.Create("Uwaga", "Nie udało się pobrać zasobów.");
            }
            // The cloud list is handed all collected factories, and the corner loader hides, even
            // when this request failed.
            cloudContainer.parent.GetComponent<InstancesCtrl>().Init(cloudObjects, 1, cloudContainer.GetComponent<LayoutGroup>());
            StaticElements.Instance.cornerLoader.SetActive(false);
        }, category: "cloud");
    }

    private float GetSizeOfString(string s)
    {
        // ASCII encodes one byte per character, so the result is the string's length.
        return Encoding.ASCII.GetByteCount(s.ToCharArray());
    }

    /// <summary>
    /// Picks the icon for a cloud entry from its type. Types 1 to 3 use fixed sprites, type 4
    /// downloads a thumbnail, and any other type gets the logo.
    /// </summary>
    public static void GetSpriteFromResource(ServerResource sr, UniversalResource destination)
    {
        switch (sr.type)
        {
            case "2":
                destination.img.sprite = StaticElements.Instance.strukturaSprite;
                break;
            case "1":
                destination.img.sprite = StaticElements.Instance.tablicaSprite;
                break;
            case "3":
                destination.img.sprite = StaticElements.Instance.taskSprite;
                break;
            case "4":
                string url = "";
                // If several files have type 3 the last one wins, because the loop keeps
                // overwriting url.
                foreach (ResourceFile rf in sr.files)
                {
                    if (rf.type == 3)
                    {
                        url = rf.url;
                    }
                }
                if (!String.IsNullOrEmpty(url))
                {
                    // The thumbnail is requested from serverURL plus the file's url. The callback
                    // checks destination because the entry may be gone by then. A failed download
                    // or a null texture falls back to the logo.
                    ServerManager.GetTextureFromServer(UserConfig.serverURL + url, (b, tex) =>
                    {
                        if (destination != null)
                        {
                            if (b)
                            {
                                if (tex != null)
                                {
                                    destination.externalImage = true;
                                    destination.img.sprite = tex.ToSprite();
                                }
                                else
                                {
                                    destination.img.sprite = StaticElements.Instance.cyrorixLogo;
                                }
                            }
                            else
                            {
                                destination.img.sprite = StaticElements.Instance.cyrorixLogo;
                            }
                        }
                    }, null, "cloud");
                }
                else
                {
                    destination.img.sprite = StaticElements.Instance.cyrorixLogo;
                }
                break;
            default:
                destination.img.sprite = StaticElements.Instance.cyrorixLogo;
                break;
        }
        // The image is enabled right away, so type 4 entries show their current sprite until the
        // download replaces it.
        destination.img.enabled = true;
    }

    private void ChoiceCloud(ServerResource resource)
    {
        // Download and Share refuse resources flagged overSpace by LoadCloud. Share stores the id
        // and opens the friend panel with its share button. Delete removes the resource from the
        // server.
        EnumChoice download = new EnumChoice(TextTranslationModule.GetWord("Pobierz"), () =>
        {
            if (resource.overSpace)
            {
                UI.Dialogs.Information.Create("Uwaga!", "Element przekracza wielkość dostępnego miejsca na chmurze. Usuń niepotrzebne rzeczy lub zwiększ rozmiar chmury.");
            }
            else
            {
                View_Resources.Instance.DownloadResourceFromServer(resource, (b) =>
                {
                    if (b)
                    {
                        UI.Dialogs.Information.Create("Sukces", "Dodano nowy element.");
                        View_Resources.Instance.Clear();
                        View_Resources.Instance.EnableLocal();
                    }
                });
            }
        });
        EnumChoice share = new EnumChoice(TextTranslationModule.GetWord("Udostępnij"), () =>
        {
            if (resource.overSpace)
            {
                UI.Dialogs.Information.Create("Uwaga!", "Element przekracza wielkość dostępnego miejsca na chmurze. Usuń niepotrzebne rzeczy lub zwiększ rozmiar chmury.");
            }
            else
            {
                resourceToShare = resource.id;
                EnableFriends(true);
            }
        });
        EnumChoice delete = new EnumChoice(TextTranslationModule.GetWord("Usuń"), () =>
        {
            UI.Dialogs.PopUpYesNo.Create("Czy napewno chcesz usunąć element z serwera?", null, () =>
            {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("userID", UserConfig.USER_ID);
                wwwForm.AddField("resourceID", resource.id);
                ServerManager.SendForm(wwwForm, "http://cloudhost.example/wim/api/get?method=DeleteResource", callback: (success, data) =>
                {
                    if (success)
                    {
                        UI.Dialogs.Information.Create("Sukces", "Usunięto element.");
                        View_Resources.Instance.Clear();
                        View_Resources.Instance.EnableLocal();
                    }
                }, category: "cloud");
            });
        });
        UI.ListController.Create("Wybierz akcję", ListElementsFromEnumChoice(new List<EnumChoice>() { download, share, delete }));
    }

    /// <summary>
    /// Turns each choice into a vertical list element. Tapping one runs its method and then
    /// disables the list through the element's listController.
    /// </summary>
    private List<object> ListElementsFromEnumChoice(List<EnumChoice> enumList)
    {
        List<object> listOfObjects = new List<object>();
        foreach (var enumChoice in enumList)
        {
            GameObject go = Instantiate(View_EditElement.Instance.listVerticalPrefab);
            // lvte is kept so the click callback can reach the listController of its own element.
            ListVerticalTextElement lvte = go.GetComponent<ListVerticalTextElement>();
            go.GetComponent<ListVerticalTextElement>().Initialize(enumChoice.name, onLongClick: null, callback: (o) =>
            {
                enumChoice.method.Invoke();
                lvte.listController.Disable();
            }, obj: enumChoice, onDelete: null);
            listOfObjects.Add(go);
        }
        return listOfObjects;
    }
}
