// Data: the pictogram data at start (J15), the actualization by hash (J16), the version check (J17), and the
// rules they rest on (AppStruct load with the user's own data, Settings, Lang).
using System;
using System.IO;
using System.Linq;
using PELVIREX;
using UnityEngine;
using Xunit;

public class DataTests
{
    /// <summary>
    /// The folder the app reads and writes for this test.
    /// </summary>
    static string AppData { get { return Application.persistentDataPath; } }
    /// <summary>
    /// The local server keeps its files in a sibling folder named after the data folder with
    /// "_server" appended.
    /// </summary>
    static string ServerDir { get { return AppData + "_server"; } }

    static void CopyDir(string from, string to)
    {
        foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string t = Path.Combine(to, Path.GetRelativePath(from, f));
            Directory.CreateDirectory(Path.GetDirectoryName(t));
            // Overwrites files already in place, so copying onto a seeded folder cannot fail.
            File.Copy(f, t, true);
        }
    }

    [Fact]
    public void J15_FirstRunFetchesTheDataThenTheNextStartLoadsItLocally()
    {
        App.Start(true);
        Assert.Contains("View_Menu", App.Do("show"));
        // The first start fetches six pictograms from the server.
        Assert.Equal(6, Data.pictograms.Count);
        Assert.Equal("dom", Data.GetPictogramName(2));
        Assert.Equal("je", Data.pLanguage[1].Verbs[3].Conjugations[2]);
        // Images are fetched for size 150 only and stored without a file extension.
        Assert.True(File.Exists(Path.Combine(AppData, "Images", "150", "img_dom")));
        Assert.False(Directory.Exists(Path.Combine(AppData, "Images", "400")));
        Assert.Empty(UnityEngine.Debug.exceptions);

        // The second start copies the first start's data and edits the local AppStruct. Seeing
        // "domek" shows the local file is loaded instead of a fresh fetch.
        string first = AppData;
        App.Start(true, d =>
        {
            CopyDir(first, d);
            File.WriteAllText(Path.Combine(d, "AppStruct"), File.ReadAllText(Path.Combine(first, "AppStruct")).Replace("\"dom\"", "\"domek\""));
        });
        Assert.Contains("View_Menu", App.Do("show"));
        Assert.Equal("domek", Data.GetPictogramName(2));
        Assert.Empty(UnityEngine.Debug.exceptions);
    }

    [Fact]
    public void AFailedFirstFetchAsksToRetryAndTheRetryLoadsTheData()
    {
        App.Start(true);
        // The port of the running server, so it can be brought back on the same address.
        int port = new Uri(Environment.GetEnvironmentVariable("APP_SERVER")).Port;
        Backend.BackendServer.Stop();
        // With the server stopped and AppStruct deleted, the reload has to fetch and fails.
        File.Delete(Path.Combine(AppData, "AppStruct"));
        Config_CYRORIX.ReloadScene();
        Assert.Contains("Nie udało się pobrać danych z serwera.", App.Do("wait 3", "show"));
        Assert.DoesNotContain("View_Menu", App.Do("show"));

        // Restarting on the same port keeps APP_SERVER valid for the retry.
        Backend.BackendServer.Start(ServerDir, port);
        // Confirming the error message retries the fetch, which now succeeds.
        Assert.Contains("View_Menu", App.Do("click Information/ok", "wait 3", "show"));
        Assert.Equal(6, Data.pictograms.Count);
        Assert.Empty(UnityEngine.Debug.exceptions);
    }

    [Fact]
    public void J16_ANewCatalogueHashBringsNewPictogramsAndTheirImages()
    {
        App.Start(true);
        // The hash before the change, compared at the end.
        string oldHash = PlayerPrefs.GetString("hash");
        string catalogue = Path.Combine(ServerDir, "catalogue.json");
        // Adds pictogram 7 to the catalogue as a child of root 0, with a name in language 1.
        File.WriteAllText(catalogue, File.ReadAllText(catalogue)
            .Replace("\"children\": [2, 3, 4, 5, 6] }", "\"children\": [2, 3, 4, 5, 6, 7] },\n{ \"id\": 7, \"type\": 1, \"image\": \"img_pilka.png\", \"parents\": [0], \"children\": [] }")
            .Replace("\"Names\": [", "\"Names\": [ { \"pictogramID\": \"7\", \"languageID\": \"1\", \"name\": \"piłka\" },"));
        // Reuses an existing image as the new pictogram's image in both sizes.
        foreach (string size in new[] { "50", "150" })
            File.Copy(Path.Combine(ServerDir, "images", size, "img_dom.png"), Path.Combine(ServerDir, "images", size, "img_pilka.png"));

        // Regaining focus triggers the check for a new catalogue hash.
        Engine.SendApplicationFocus(true);
        string screen = App.Do("wait 2", "show");
        Assert.Contains("Dodano nowe piktogramy. Kliknij, aby przeładować strukturę.", screen);
        // The notice is shown, but nothing is applied until it is clicked.
        Assert.False(Data.pictograms.ContainsKey(7));

        App.Do("click FastInfo", "wait 5");
        Assert.Equal("piłka", Data.GetPictogramName(7));
        Assert.Contains(7, Data.pictograms[0].Children);
        // The new image is stored without ".png", like the images fetched at first start.
        Assert.True(File.Exists(Path.Combine(AppData, "Images", "50", "img_pilka")));
        Assert.NotEqual(oldHash, PlayerPrefs.GetString("hash"));
        Assert.Empty(UnityEngine.Debug.exceptions);
    }

    [Fact]
    public void J17_ANewerVersionShowsTheButtonThatOpensTheDownloadLink()
    {
        App.Start(true, d =>
        {
            // The server is seeded before start so that it reports version 2.0 against the app's
            // 1.0.
            CopyDir(Path.Combine(AppContext.BaseDirectory, "data"), d + "_server");
            string state = Path.Combine(d + "_server", "state.json");
            File.WriteAllText(state, File.ReadAllText(state).Replace("\"version\": \"1.0\"", "\"version\": \"2.0\""));
        });
        Assert.True(View_LeftMenu.Instance.newVersionButton.activeInHierarchy);
        // OpenURL is printed to the console here, so the output is captured and restored in
        // finally.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { App.Do("click View_LeftMenu/newVersionButton"); }
        finally { Console.SetOut(console); }
        Assert.Contains("OpenURL https://www.updates.example/download/", printed.ToString());
    }

    [Fact]
    public void TheAppStructLoadMergesTheUsersOwnDataAndSavesItBack()
    {
        App.Start(true, d =>
        {
            // Parent 99 does not exist. The root change lists 6, 1000000 and 2 first, and
            // pictogram 2 gets the name "chata".
            File.WriteAllText(Path.Combine(d, "CustomAppStruct"), "{\"Pictograms\":[{\"id\":1000000,\"type\":1,\"name\":\"mój\",\"image\":\"\",\"parents\":[0,99],\"children\":[]}]," +
                "\"Changes\":[{\"id\":0,\"children\":[6,1000000,2]},{\"id\":2,\"name\":\"chata\"},{\"id\":99,\"name\":\"x\"}],\"ViewCategories\":[\"Widoki\"],\"CurrentView\":\"\"}");
            // Gives pictogram 2 the suggestion 6 and hides pictogram 5.
            File.WriteAllText(Path.Combine(d, "UserConfig"), "{\"Suggestions\":[{\"pictogramID\":2,\"suggestion\":6}],\"Hidden\":[5]}");
        });
        // Children listed in the change come first, and the root's remaining children follow in
        // their usual order.
        Assert.Equal(new[] { 6, 1000000, 2, 3, 4, 5 }, Data.pictograms[0].Children);
        // The parent that does not exist is dropped.
        Assert.Equal(new[] { 0 }, Data.pictograms[1000000].Parents);
        Assert.True(Data.IsCustom(1000000));
        Assert.Equal("chata", Data.GetPictogramName(2));
        Assert.Equal("kot", Data.GetPictogramName(6));
        Assert.Equal(new[] { 2 }, Data.pictograms[3].Suggestions.Keys);
        Assert.Equal(new[] { 6 }, Data.pictograms[2].Suggestions.Keys);
        Assert.False(Data.pictograms[5].visible);

        // Renaming a built-in pictogram must be saved as a change, not as a new pictogram.
        Data.pictograms[3].SetName("jemy");
        Data.Save();
        App.Do("wait 2");
        JSONObject saved = new JSONObject(File.ReadAllText(Path.Combine(AppData, "CustomAppStruct")));
        Assert.Equal("mój", saved["Pictograms"][0]["name"].str);
        Assert.Contains(saved["Changes"].list, c => c["id"].n == 3 && c["name"].str == "jemy");
        // The root change is saved with all six children.
        Assert.Contains(saved["Changes"].list, c => c["id"].n == 0 && c["children"].list.Count == 6);
        Assert.Empty(UnityEngine.Debug.exceptions);
    }

    [Fact]
    public void SettingsHaveBuiltInDefaultsAndKeepWhatIsSaved()
    {
        App.Start(true);
        Assert.Equal("no", Settings.GetVariantsObj("clickSound").GetCurrentVariant());
        Assert.Equal(0, Settings.GetVariantsObj("switch_width").current);
        // The password field starts empty until something is saved.
        Assert.Equal("", Settings.GetInputFieldObj("password").GetValue());

        Settings.AddInputFieldObj(new InputFieldObj("password", "tajne", InputFieldObj.InputFieldType.Password), "security");
        Settings.GetVariantsObj("clickSound").Set(0);
        Settings.self.ValueAccepted("clickSound");
        string file = File.ReadAllText(Settings.self.SettingsPath);
        // The saved settings file does not contain the password as plain text.
        Assert.DoesNotContain("tajne", file);

        string first = AppData;
        // Copying only Config is enough to bring back the saved settings.
        App.Start(true, d => CopyDir(Path.Combine(first, "Config"), Path.Combine(d, "Config")));
        Assert.Equal("tajne", Settings.GetInputFieldObj("password").GetValue());
        // Variant 0 of clickSound is "yes".
        Assert.Equal("yes", Settings.GetVariantsObj("clickSound").GetCurrentVariant());
        // A setting that was never changed keeps its built-in default.
        Assert.Equal("red", Settings.GetVariantsObj("switch_color").GetCurrentVariant());
    }

    [Fact]
    public void LangFallsBackToEnglishThenToTheKeyAndDrivesThePictogramLanguage()
    {
        App.Start(true);
        Assert.Equal("Uwaga", Lang.Get("attention"));
        Assert.Equal("dom", Data.GetPictogramName(2));

        Lang.SetLanguage("German");
        Assert.Equal("German", PlayerPrefs.GetString("Lang"));
        // A key with no German text falls back to the English one.
        Assert.Equal("Attention", Lang.Get("attention"));
        // A key found in no language comes back as the key itself.
        Assert.Equal("noSuchKey", Lang.Get("noSuchKey"));
        // The pictogram names follow the language change as well.
        Assert.Equal("house", Data.GetPictogramName(2));
        // With German selected, GetWord returns the word unchanged.
        Assert.Equal("Usuń", TextTranslationModule.GetWord("Usuń"));

        // Selecting an unknown language is followed by English so that the next assertions run
        // under English.
        Lang.SetLanguage("Klingon");
        Lang.SetLanguage("English");
        Assert.Equal("Delete", TextTranslationModule.GetWord("Usuń"));
        Assert.Equal("error", Lang.Get("error", Lang.CaseType.lowercase));
        Assert.Equal(new[] { "Polish", "English" }, Lang.GetAvailableLanguages());
    }
}
