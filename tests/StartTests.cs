// The start, the login and the menu (J1-J3, J5-J7, J9) through the scene that start/ builds, on the backend
// stand-in; the full build begins behind the licence check from a registered install's files (App.Registered).
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using PELVIREX;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Reads the statistics as a JSON array from a sibling of the data folder: for a data folder
    /// named data it opens ../data_server/statistics.json.
    /// </summary>
    static JsonArray Statistics()
    {
        string d = Application.persistentDataPath;
        return JsonNode.Parse(File.ReadAllText(Path.Combine(d, "..", Path.GetFileName(d) + "_server", "statistics.json"))).AsArray();
    }

    [Fact]
    public void J1_StartRoutesTheDemoAndARegisteredInstallThroughTheSyncToTheMenu()
    {
        // true starts the demo install.
        App.Start(true);
        string s = App.Do("show");
        Assert.Contains("views: View_LeftMenu, View_Menu", s);
        Assert.Contains("View_Menu/loginAs: Demo User", s);
        Assert.True(View_Backups.self != null); // OnAppStart reached the inactive View_Backups
        // The demo user has id -1.
        Assert.Equal(-1, UserConfig.USER_ID);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "AppStruct")));
        Assert.Empty(Debug.exceptions);

        // The second start in the same test reuses the engine with registered install files, and
        // the stored user id 1 is read back.
        App.Start(false, d => App.Registered(d));
        Assert.Contains("View_Menu/loginAs: Jan", App.Do("show"));
        Assert.Equal(1, UserConfig.USER_ID);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J2_WithoutAKeyRegistrationChecksRulesAndFormatThenTheLicenceServerRefuses()
    {
        App.Start(false);
        Assert.Contains("RegisterSerial/accept (button)", App.Do("show"));
        // Accepting before ticking the rules toggle shows the rules message.
        Assert.Contains("Aby kontynuować musisz zaakceptować regulamin", App.Do("click RegisterSerial/accept", "show"));
        App.Do("click Information/ok", "click RegisterSerial/rulesToggle", "type RegisterSerial/serial pl-ab12-cd34-ef56");
        // A lower-case key fails the format check before any request is sent.
        Assert.Contains("Zły format klucza", App.Do("click RegisterSerial/accept", "show"));
        App.Do("click Information/ok", "type RegisterSerial/serial PL-AB12-CD34-EF56");
        // The upper-case key passes the format check and reaches the licence server, which answers
        // with code 0.
        string s = App.Do("click RegisterSerial/accept", "show");
        Assert.Contains("Information/title: Błąd z serwera [0]", s);
        Assert.Contains("Information/message: Nieprawidłowy klucz", s);
        // A refused key is not stored as the serial setting.
        Assert.Null(Settings.GetInputFieldObj("serial"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J3_LoginByNameWelcomesAKnownLoginAndReportsAnUnknownOne()
    {
        // The login screen stays up while the start asks about the demo data found in the backups folder.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("pict-cwd").FullName);
        View_Login.demoLoadAsked = false; // asked once a session: a new session
        App.Start(false, d =>
        {
            App.Registered(d);
            Directory.CreateDirectory("C:/CYRORIX_Backups");
            // An empty file is enough for the start to find a backup and ask about it.
            File.WriteAllText("C:/CYRORIX_Backups/User_backup.gzip", "");
        });
        // An unknown login ends in a database error pop-up.
        App.Do("click View_Login/loginBtn", "type PopUpText/input nikt");
        string s = App.Do("click PopUpText/ok", "show");
        Assert.Contains("Information/title: Błąd bazy!", s);
        Assert.Contains("Nie znaleziono użytkownika o podanym loginie.", s);

        App.Do("click Information/ok", "click View_Login/loginBtn", "type PopUpText/input anna");
        // The click and three frames go through Host and Engine directly, so the welcome toast is
        // read before the 5 second wait that reaches the menu.
        Host.Click("PopUpText/ok");
        Engine.RunFrames(3);
        Assert.Contains("FastInfo/text: Witaj Anna Nowak", Host.Show());
        Assert.Contains("View_Menu/loginAs: Anna Nowak", App.Do("wait 5", "show"));
        // The known login switches the session to user id 2.
        Assert.Equal(2, UserConfig.USER_ID);
        Assert.Empty(Debug.exceptions);

        View_Login.demoLoadAsked = false; // a device that never stored a user id, with the backend out of reach
        App.Start(false, d => App.Registered(d, userId: null));
        // Clears the APP_SERVER environment variable before the login request is made.
        System.Environment.SetEnvironmentVariable("APP_SERVER", null);
        App.Do("click View_Login/loginBtn", "type PopUpText/input anna", "click PopUpText/ok", "frames 3");
        // After three frames the login button takes input again.
        Assert.True(Host.Find("View_Login/loginBtn").GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void J5_TheLanguageFollowsTheStoredKeysPrefix()
    {
        // The stored key starts with EN, so the language, the pictogram names and the version note
        // come out in English.
        App.Start(false, d => App.Registered(d, "EN-1234-5678-9ABC"));
        Assert.Equal("English", PlayerPrefs.GetString("Lang"));
        Assert.Equal("house", Data.GetPictogramName(2));
        string s = App.Do("show");
        Assert.Contains("Information/title: Version 1.0", s);
        Assert.Contains("Information/message: New version of the app.", s);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J6_AfterTheSyncTheMenuOpensWithStatisticsAndTheVersionNotes()
    {
        App.Start(true);
        string s = App.Do("show");
        Assert.Contains("Information/title: Wersja 1.0", s);
        Assert.NotEmpty(Data.pictograms);
        JsonArray stats = Statistics();
        // The start event carries the demo application type inside its data string.
        Assert.Contains(stats, e => (string)e["name"] == "application_start" && ((string)e["data"]).Contains("\"applicationType\":\"demo\""));
        // Besides application_start, exactly these three events are logged, one each; sorting
        // makes the check independent of their order.
        Assert.Equal(new[] { "books", "customList", "tables" }, stats.Select(e => (string)e["name"]).Where(n => n != "application_start").OrderBy(n => n));
        Assert.True(PlayerPrefs.HasKey("books"));

        // Two notes are queued, and the first ok closes the newer one.
        s = App.Do("click Information/ok", "show"); // the newer of the two notes closes first
        Assert.DoesNotContain("Wersja 1.0", s);
        Assert.Contains("Information/title: Jakość piktogramów.", s);
        App.Do("click Information/ok");
        // After a scene reload, notes already closed are not shown again.
        Config_CYRORIX.ReloadScene();
        Assert.DoesNotContain("Wersja 1.0", App.Do("wait 5", "show"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J7_MenuTilesOpenTheirViewsOnTwoPagesWithAvatarKeyboardAndHelp()
    {
        App.Start(true, d =>
        {
            Directory.CreateDirectory(Path.Combine(d, "Avatars"));
            // The avatar file is named after the demo user id -1, so the menu loads it as the
            // avatar sprite.
            File.WriteAllBytes(Path.Combine(d, "Avatars", "-1.png"), new Texture2D(4, 4).EncodeToPNG());
        });
        Assert.True(View_Menu.Instance.avatar.sprite != null);
        var tiles = new[] { "communicator", "sentenceMaker", "book", "tasks", "passport", "resources", "entertainment", "settings" };
        var views = new View[] { View_Communicate.Instance, View_Main.Instance, View_Book.Instance, View_TaskManager.Instance,
            View_Passport.Instance, View_Resources.Instance, View_Entertaiment.Instance, View_Settings.Instance };
        var menu = View_Menu.Instance;
        // A short swipe leaves the first page in place, and a full one turns to the second.
        App.Do("swipe left 0.05");
        Assert.True(menu.mainPanel.gameObject.activeSelf);
        App.Do("swipe left");
        Assert.True(menu.secondPanel.gameObject.activeSelf);
        App.Do("swipe right");
        Assert.True(menu.mainPanel.gameObject.activeSelf);
        for (int i = 0; i < tiles.Length; i++)
        {
            // Tiles from index 5 on sit on the second page, reached by RightArrow; the back button
            // returns to the first page each time.
            if (i >= 5) App.Do("key RightArrow");
            App.Do("click " + (i < 5 ? "mainPanel/" : "secondPanel/") + tiles[i]);
            Assert.True(views[i].gameObject.activeSelf, tiles[i]);
            Assert.False(View_Menu.Instance.gameObject.activeSelf);
            App.Do("click View_LeftMenu/backBtn");
            Assert.False(views[i].gameObject.activeSelf, tiles[i]);
            Assert.True(View_Menu.Instance.gameObject.activeSelf);
        }

        App.Do("key RightArrow", "click secondPanel/modules");
        // The demo has no modules view.
        Assert.DoesNotContain("ModulesChooser", App.Do("show")); // not in the demo
        App.Do("click secondPanel/help");
        Assert.Contains("ListController/title: Wybierz poradnik", App.Do("show"));
        Assert.Contains("views: View_LeftMenu, View_Menu", App.Do("click ListController/close", "show"));

        // The keyboard button toggles the on-screen keyboard on and off.
        App.Do("click keyboardButton");
        Assert.True(MyKeyboard.currentKeyboard != null);
        App.Do("click keyboardButton");
        Assert.True(MyKeyboard.currentKeyboard == null);
        App.Do("click secondPanel/settings", "click View_LeftMenu/backBtn");
        Assert.False(View_Settings.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void J9_ModulesComeFromTheServerAndAModuleKeyIsRefused()
    {
        App.Start(false, d => App.Registered(d));
        // The module list "1,2" comes from the server during the start.
        Assert.Equal("1,2", PlayerPrefs.GetString("myModules"));
        App.Do("key RightArrow", "click secondPanel/modules", "click ModulesChooser/add", "type PopUpText/input MOD-1234");
        Assert.Contains("Information/message: Nieprawidłowy klucz modułu", App.Do("click PopUpText/ok", "show"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void AKeyWithoutAUserIdGoesToRegistrationAndAPlainKeyIsStoredEncrypted()
    {
        // The key is stored as a plain Standard field and no user id is kept, so the start goes to
        // registration.
        App.Start(false, d => App.Registered(d, userId: null, serialType: InputFieldObj.InputFieldType.Standard));
        Assert.Contains("RegisterSerial/accept (button)", App.Do("show"));
        InputFieldObj serial = Settings.GetInputFieldObj("serial");
        // The start turns the plain key field into a Password field that still yields the key,
        // while the settings file no longer holds it readable.
        Assert.Equal(InputFieldObj.InputFieldType.Password, serial.inputFieldType);
        Assert.Equal("PL-1234-5678-9ABC", serial.GetValue());
        Assert.DoesNotContain("PL-1234", File.ReadAllText(Settings.self.SettingsPath));
    }

    [Fact]
    public void WithoutANameTheUserFormAsksForItAndTheStartGoesOn()
    {
        App.Start(false, d => App.Registered(d, name: null));
        Assert.Contains("RegisterSerial/accept (button)", App.Do("show"));
        RegisterSerial.Instance.Disable();
        // The form is opened directly, without a registration call.
        UserForm.Instance.Open(false); // as a code-200 registration does
        App.Do("type UserForm/userName Ola", "click UserForm/accept", "wait 5");
        Assert.Contains("View_Menu/loginAs: Ola", App.Do("show"));
        // The typed name becomes both the menu label and the stored name setting.
        Assert.Equal("Ola", Settings.GetInputFieldObj("name").value);
        Assert.Empty(Debug.exceptions);
    }
}
