// The Main scene's core: the objects that the start, the login and the menu use, with the fields that
// the jobs read set as the scene file would load them; scene buttons get their persistent listeners here.
// Active at start: the canvas services, View_Login and the left menu; the rest waits to be opened.
using System.Collections.Generic;
using PELVIREX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Gives PermissionsAN an empty phrase list, a hidden loading bar with its caption, and a
    /// hidden popup whose button calls GoToSettings.
    /// </summary>
    static void BuildPreloadCore(PermissionsAN p)
    {
        p.phrases = new List<PermissionsAN.LanguagePhrase>();
        p.LoadBarObject = CoreChild(p.transform, "LoadBar", false);
        CoreText(p.LoadBarObject.transform, "text", "Ładowanie...");
        p.popup = CoreChild(p.transform, "popup", false);
        CoreButton(p.popup.transform, "settingsBtn", p.GoToSettings);
    }

    static partial void BuildCore()
    {
        var data = Add<Data>("Data");
        data.serverURL = "http://server.example/app";
        data.apiPath = "/api/sync";
        data.imagesPath = "/images/";
        Add<Settings>("Settings");
        Add<ServerManager>("ServerManager");
        // The code table starts empty.
        Add<UTF8>("UTF8").codes = new List<CodeMeaning>();
        Add<ModuleConfig>("ModuleConfig");
        Add<ServerStatistics>("ServerStatistics");
        Add<VersionNotification>("VersionNotification").messages.Add("Nowa wersja aplikacji. Sprawdź, co się zmieniło, w Pomocy.");
        Add<TimeButtonsSelector>("TimeButtonsSelector");
        // This hidden canvas child is the one the cloud part reuses instead of making its own.
        Add<MessangerService>("MessangerService").newMessageButton = CoreChild(canvas, "newMessageButton", false);
        var demoBanner = Add<CyrorixDemo>("CyrorixDemo", null, false);
        // The banner is added hidden; only the scene's demo flag is handed to it here.
        demoBanner.demo = demo;
        CoreText(demoBanner.transform, "text", "Wersja demonstracyjna");
        // Added here so that BuildBackups finds this hidden panel and does not add a second one.
        Add<View_Backups>("View_Backups", null, false);

        // This one prefab serves StaticElements and UniversalElements and, through StaticElements,
        // View_EditElement in the cloud part.
        var rows = Prefab<ListVerticalTextElement>("ListVerticalTextElement");
        Wire(rows, 0);
        var imageRows = Prefab<ListVerticalImage>("ListVerticalImage");
        Wire(imageRows, 0);
        var st = Add<StaticElements>("StaticElements");
        st.mainCanvas = canvas.GetComponent<Canvas>();
        st.cornerLoader = CoreChild(st.transform, "cornerLoader", false);
        st.listVerticalPrefab = rows.gameObject;
        var ue = Add<UniversalElements>("UniversalElements");
        ue.modulesParent = Add<RectTransform>("Modules");
        ue.listVerticalPrefab = rows.gameObject;
        ue.listVerticalImage = imageRows.gameObject;

        var login = Add<View_Login>("View_Login");
        login.loginBtn = CoreButton(login.transform, "loginBtn", login.LoginButton);
        // Exit goes straight to the static CommonManager.TurnOff rather than to a method on the
        // view.
        login.exitBtn = CoreButton(login.transform, "exitBtn", CommonManager.TurnOff);
        CoreText(login.transform, "title", "Uruchamianie aplikacji");

        var reg = Add<RegisterSerial>("RegisterSerial", null, false);
        CoreText(reg.transform, "title", "Podaj klucz licencyjny (np. PL-XXXX-XXXX-XXXX)");
        CoreButton(reg.transform, "rules", reg.ShowApplicationRules);
        CoreButton(reg.transform, "accept", reg.AcceptButton);

        var form = Add<UserForm>("UserForm", null, false);
        CoreText(form.transform, "title", "Jak masz na imię?");
        CoreButton(form.transform, "accept", form.Accept);

        var left = Add<View_LeftMenu>("View_LeftMenu");
        // Data.self is read when the button is clicked, not while the scene is being built.
        left.newVersionButton = CoreButton(left.transform, "newVersionButton", () => Data.self.DownloadActualization()).gameObject;
        left.newVersionButton.SetActive(false);
        CoreButton(left.transform, "backBtn", left.Back);

        var menu = Add<View_Menu>("View_Menu", null, false);
        menu.mainPanel = Add<RectTransform>("mainPanel", menu.transform);
        // Only the second panel starts hidden, and the menu itself stays hidden until it is
        // opened.
        menu.secondPanel = Add<RectTransform>("secondPanel", menu.transform, false);
        // The keyboard button sits on the canvas, outside the hidden menu, so only its own
        // SetActive decides whether it shows.
        menu.keyboardButton = CoreButton(canvas, "keyboardButton", menu.ShowKeyboard).gameObject;
        menu.keyboardButton.SetActive(false);
        CoreButton(menu.transform, "exitBtn", menu.Exit);
        CoreButton(menu.mainPanel, "communicator", menu.Communicator);
        CoreButton(menu.mainPanel, "sentenceMaker", menu.SentenceMaker);
        CoreButton(menu.mainPanel, "book", menu.ShowBook);
        CoreButton(menu.mainPanel, "tasks", menu.ShowTasks);
        CoreButton(menu.mainPanel, "passport", menu.GoToPassport);
        CoreButton(menu.secondPanel, "resources", menu.GoToResources);
        CoreButton(menu.secondPanel, "entertainment", menu.GoToEnterteinment);
        CoreButton(menu.secondPanel, "settings", menu.GoToSettings);
        CoreButton(menu.secondPanel, "help", menu.Help);
        var modules = Add<ModulesChooser>("ModulesChooser", null, false);
        CoreButton(menu.secondPanel, "modules", modules.Open);
        CoreButton(modules.transform, "add", modules.AddModule);
        // Closing just deactivates the chooser's object, calling no method on ModulesChooser.
        CoreButton(modules.transform, "close", () => modules.gameObject.SetActive(false));

        // These views start hidden. The cloud and backups parts find View_Resources, View_Main and
        // View_Settings among them and build inside them.
        Add<View_Passport>("View_Passport", null, false);
        Add<View_Resources>("View_Resources", null, false);
        Add<View_Entertaiment>("View_Entertaiment", null, false);
        Add<View_TaskManager>("View_TaskManager", null, false);
        Add<View_Book>("View_Book", null, false);
        Add<View_Main>("View_Main", null, false);
        Add<View_Communicate>("View_Communicate", null, false);
        Add<View_Settings>("View_Settings", null, false);
        Add<Tutorial>("Tutorial", null, false);
        Add<DownloadUploadStatus>("DownloadUploadStatus", null, false);
    }

    /// <summary>
    /// Unlike ClPart, this always creates a new object. worldPositionStays false keeps the
    /// RectTransform's local values under the parent.
    /// </summary>
    static GameObject CoreChild(Transform parent, string name, bool active)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Text CoreText(Transform parent, string name, string text)
    {
        // Texts and buttons are always created active; only direct CoreChild callers choose the
        // starting state.
        var t = CoreChild(parent, name, true).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button CoreButton(Transform parent, string name, UnityAction onClick)
    {
        var b = CoreChild(parent, name, true).AddComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }
}
