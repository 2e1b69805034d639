/*
 * Covers backups, the demo export and its import into the full build, table and book packages, the
 * data facade and the archive format itself, each against a fresh data folder from App.Start or
 * App.NewData. Work that finishes later reports through a callback, and Wait pumps the engine
 * until that callback has fired. Results are checked on disk under Application.persistentDataPath
 * and in the app's static state, such as Data, PlayerPrefs and Debug.exceptions. Tests that read
 * or write backups first move into their own working directory, because the backups folder path
 * resolves against it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BackupTests
{
    /// <summary>
    /// Root folder the tests inspect. Every file assertion in this class builds its path from it.
    /// </summary>
    static string D { get { return Application.persistentDataPath; } }

    // The backups folder is the code's relative "C:/CYRORIX_Backups": each test runs in a working directory of its own.
    static void OwnDir() { Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("pict-cwd").FullName); }

    // An own pictogram 1000000 under the root with an image, a recorded audio, a table and a book using it.
    static void OwnData(string d)
    {
        // One custom pictogram under root 0. Its image name "img1" matches the file written under
        // CustomImages/1000 below.
        File.WriteAllText(Path.Combine(d, "CustomAppStruct"), "{\"Pictograms\":[{\"id\":1000000,\"type\":1,\"name\":\"mój\",\"image\":\"img1\",\"parents\":[0],\"children\":[]}]}");
        Directory.CreateDirectory(Path.Combine(d, "CustomImages", "1000"));
        // A 4x4 texture encoded as PNG gives the image file real, decodable content.
        File.WriteAllBytes(Path.Combine(d, "CustomImages", "1000", "img1"), new Texture2D(4, 4).EncodeToPNG());
        Directory.CreateDirectory(Path.Combine(d, "Audios"));
        File.WriteAllBytes(Path.Combine(d, "Audios", "a.wav"), new byte[] { 1, 2, 3 });
        // The first command uses the own pictogram and an absolute audio path, passed through
        // JsonEsc so that backslashes and quotes in the path stay valid JSON. The second command
        // uses built-in pictogram 2 with no audio, so the import must leave it as it is.
        File.WriteAllText(Path.Combine(d, "CommunicationTables"), "[{\"name\":\"Tabela\",\"commands\":[{\"pictogramID\":1000000,\"command\":\"mój\",\"audioPath\":" +
            JsonEsc(Path.Combine(d, "Audios", "a.wav")) + "},{\"pictogramID\":2,\"command\":\"dom\",\"audioPath\":\"\"}]}]");
        Directory.CreateDirectory(Path.Combine(d, "Views"));
        // View v1 has reference 1 on the own pictogram, with child reference 2, and reference 2 on
        // built-in pictogram 2.
        File.WriteAllText(Path.Combine(d, "Views", "v1"), "{\"name\":\"Książka\",\"category\":\"Widoki\",\"references\":[{\"id\":1,\"pictogramID\":1000000,\"visible\":true,\"Children\":[2]},{\"id\":2,\"pictogramID\":2,\"visible\":true,\"Children\":[]}]}");
    }

    /// <summary>
    /// Serializing a string gives a quoted JSON string literal with its special characters escaped.
    /// </summary>
    static string JsonEsc(string s) { return System.Text.Json.JsonSerializer.Serialize(s); }

    /// <summary>
    /// Starts an operation that reports through an ObjectMethod callback and returns what the
    /// callback passed in.
    /// </summary>
    static object Wait(System.Action<PELVIREX.ObjectMethod> run)
    {
        object done = null;
        // A null result is stored as the string "null", so done != null can tell "finished with
        // null" from "not finished yet". The refused unpack in
        // ArchiveRoundTripKeepsFoldersPlainAndScuffled asserts that string.
        run(o => done = o ?? "null");
        // The test fails here if RunUntil's limit of 600 passes before the callback fires.
        Assert.True(Engine.RunUntil(() => done != null, 600));
        return done;
    }

    [Fact]
    public void BackupsCreateRestoreDeleteAndRefuseAnotherUsers() // J21
    {
        // Keeps this test's backups apart from those of every other test.
        OwnDir();
        App.Start(false, d => App.Registered(d));
        App.Do("key RightArrow", "click secondPanel/settings", "click backupsBtn", "click View_Backups/createBtn");
        // Backups of user 1 go into a subfolder named after USER_ID, resolved against the current
        // working directory.
        var dir = Path.GetFullPath("C:/CYRORIX_Backups/1");
        Assert.Single(Directory.GetFiles(dir));
        Assert.Contains("titleTxt: User_backu", App.Do("show"));
        // This view is saved after the backup was made. Restoring must remove it, which shows that
        // a restore replaces the data instead of merging into it.
        var later = Data.AddView("Po kopii");
        later.Save();
        // The restore reloads the scene, which creates a new View_Backups instance. Comparing
        // against the old instance detects that the reload has happened.
        var before = View_Backups.self;
        App.Do("click BackupElement(Clone)/loadBtn", "click PopUpYesNo/yes");
        Assert.True(Engine.RunUntil(() => View_Backups.self != before && !LoadBar.IsActive(), 900));
        Assert.False(File.Exists(Path.Combine(D, "Views", later.ID)));
        Assert.True(File.Exists(Path.Combine(D, "Config", "settings.json")));
        App.Do("key RightArrow", "click secondPanel/settings", "click backupsBtn", "click BackupElement(Clone)/deleteBtn", "click PopUpYesNo/yes");
        Assert.Empty(Directory.GetFiles(dir));
        Assert.Empty(Debug.exceptions);
        // An archive carrying USER_ID 2 is placed in user 1's folder. The final true makes it
        // scuffled, so it no longer starts with the plain gzip byte.
        Wait(cb => Archivizer.PackArchive(new Dictionary<string, object> { { "USER_ID", "2" } }, D, new[] { "Views" }, Path.Combine(dir, "obcy.gzip"), null, cb, true));
        var own = Path.Combine(D, "own.gzip");
        // A valid archive of the current user. The truncated copy in the loop below is cut from
        // it.
        Wait(cb => Archivizer.PackArchive(new Dictionary<string, object> { { "USER_ID", PlayerPrefs.GetString("USER_ID") } }, D, new[] { "Config", "Views" }, own, null, cb));
        // Pass 0 loads the foreign archive as it stands. Pass 1 overwrites it with three bytes,
        // and pass 2 overwrites it with the first half of own, so each kind of bad archive is
        // tried once.
        foreach (var unreadable in new[] { 0, 1, 2 }) // refused, unreadable or cut short: the data stays
        {
            // The range [..n] keeps the first n bytes. For example, a 1000-byte own archive leaves
            // 500 bytes, which ends in the middle of the stream.
            if (unreadable > 0) File.WriteAllBytes(Path.Combine(dir, "obcy.gzip"), unreadable == 1 ? new byte[] { 1, 2, 3 } : File.ReadAllBytes(own)[..(int)(new FileInfo(own).Length / 2)]);
            // Closing and reopening the backups view rebuilds its list, so it picks up the file
            // that was just replaced.
            App.Do("click View_Backups/closeBtn", "click backupsBtn", "click BackupElement(Clone)/loadBtn", "click PopUpYesNo/yes");
            Assert.Contains("message: " + Lang.Get("fileLoad_failed"), App.Do("show"));
            Assert.True(File.Exists(Path.Combine(D, "Config", "settings.json")));
        }
    }

    [Fact]
    public void DemoExitExportsAndFullBuildImportsIt() // J8, J4
    {
        OwnDir();
        // Demo mode, with no licence files prepared.
        App.Start(true);
        Data.AddView("Z demo").Save();
        // Exit asks twice, and both answers are yes, so the demo exports its data on the way out.
        App.Do("click View_Menu/exitBtn", "click PopUpYesNo/yes", "click PopUpYesNo/yes");
        Assert.Contains("Eksport został zakończony.", App.Do("show"));
        // The demo export lands directly in the backups folder, not in a per-user subfolder.
        Assert.Single(Directory.GetFiles("C:/CYRORIX_Backups"));
        // This static flag outlives App.Start. Resetting it lets the next start ask about the demo
        // import again.
        View_Login.demoLoadAsked = false;
        App.Start(false, d => App.Registered(d));
        Assert.Contains("Czy wykonać import danych", App.Do("show"));
        // Accepting the import and giving it 100 frames to finish.
        App.Do("click PopUpYesNo/yes", "frames 100");
        Assert.Equal(1, PlayerPrefs.GetInt("DemoImported"));
        // Exactly one view file remains, and it is the one saved in the demo.
        Assert.Contains("Z demo", File.ReadAllText(Directory.GetFiles(Path.Combine(D, "Views")).Single()));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void TablePackageExportsAndImportsWithNewIds() // J19
    {
        App.Start(true, OwnData);
        var pkg = Path.Combine(D, "t.gzip");
        // Exports the first table, the one laid down by OwnData, into a package file inside the
        // data folder.
        Wait(cb => Data.ExportCmdPackage(UserConfig.GetCommunicationTables()[0], pkg, cb, null, true, true));
        Wait(cb => Data.ImportCmdPackage(pkg, cb));
        // The imported table is appended after the original, so it sits at index 1.
        var t = UserConfig.GetCommunicationTables()[1];
        var p = Data.pictograms[t.commands[0].pictogramID];
        // The own pictogram comes back under a new custom id, so the import cannot collide with
        // the original 1000000.
        Assert.True(p.id != 1000000 && p.IsCustom());
        Assert.Equal("mój", p.GetName());
        // The import creates a parent pictogram named after the table and files the imported
        // pictograms under it.
        Assert.Equal("Tabela", Data.pictograms[p.Parents[0]].GetName());
        Assert.Contains(p.Parents[0], Data.pictograms[0].Children);
        // The imported image is looked up under the size folder "50" of the custom images path,
        // although the source sat under "1000".
        Assert.True(File.Exists(Path.Combine(ImageUtility.CustomImagesPath, "50", p.image)));
        // The audio is copied to a new path instead of pointing at the original recording.
        Assert.True(File.Exists(t.commands[0].audioPath) && t.commands[0].audioPath != Path.Combine(D, "Audios", "a.wav"));
        Assert.Equal(2, t.commands[1].pictogramID);
        // The import removes both the package file and its temporary IMPORT folder.
        Assert.False(File.Exists(pkg) || Directory.Exists(Path.Combine(D, "IMPORT")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void BookPackageExportsAndImportsWithNewIds() // J20
    {
        App.Start(true, OwnData);
        var pkg = Path.Combine(D, "b.gzip");
        Wait(cb => Data.ExportDrtPackage("v1", pkg, cb, null, true, true));
        Wait(cb => Data.ImportDrtPackage(pkg, cb));
        // The imported book is the only view whose id is not v1.
        var v = Data.GetView(Data.GetViewsIDs().Single(id => id != "v1"));
        Assert.Equal("Książka", v.Name);
        // references is indexed by the reference ids from the file, so 1 is the own pictogram and
        // 2 is the built-in one.
        var p = Data.pictograms[v.references[1].pictogramID];
        Assert.True(p.id != 1000000 && p.IsCustom());
        Assert.Equal("Książka", Data.pictograms[p.Parents[0]].GetName());
        // In the book import, unlike the table import, the image is looked up under the "1000"
        // folder.
        Assert.True(File.Exists(Path.Combine(ImageUtility.CustomImagesPath, "1000", p.image)));
        Assert.Equal(2, v.references[2].pictogramID);
        // The saved view file refers to the new pictogram id, not to 1000000.
        Assert.Contains(p.id.ToString(), File.ReadAllText(Path.Combine(D, "Views", v.ID)));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void FacadeAddsRemovesPictogramsAndBooksAndSaves() // J18
    {
        App.Start(true);
        // AddPictogram(0) creates a custom pictogram under root 0 and returns its id.
        int id = Data.AddPictogram(0);
        Data.pictograms[id].SetName("mój");
        Assert.True(Data.IsCustom(id) && Data.pictograms[0].Children.Contains(id));
        Assert.Equal("mój", Data.GetPictogramName(id));
        var v = Data.AddView("Książka");
        Data.MoveViewToCategory(v.ID, "Inne");
        Data.SetView(v.ID);
        Assert.Equal(v.ID, Data.CurrentView);
        Assert.True(Data.ContainsViewCategory("Inne") && Data.ContainsView(v.ID));
        Data.Save();
        // Five frames for the save to reach the disk before the file is read.
        App.Do("frames 5");
        Assert.Contains("mój", File.ReadAllText(Path.Combine(D, "CustomAppStruct")));
        Data.RemovePictogram(id);
        Assert.False(Data.pictograms.ContainsKey(id) || Data.pictograms[0].Children.Contains(id));
        Assert.True(Data.RemoveView(v.ID));
        Assert.False(File.Exists(Path.Combine(D, "Views", v.ID)));
        // The settings button that clears the user's own data deletes CustomAppStruct.
        App.Do("key RightArrow", "click secondPanel/settings", "click clearCustomBtn");
        Assert.False(File.Exists(Path.Combine(D, "CustomAppStruct")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void ArchiveRoundTripKeepsFoldersPlainAndScuffled()
    {
        // NewData only supplies an empty temporary folder here. The app is not started.
        var d = App.NewData();
        var src = Path.Combine(d, "src");
        Directory.CreateDirectory(Path.Combine(src, "Views", "deep"));
        File.WriteAllText(Path.Combine(src, "a"), "zażółć");
        var big = new byte[100000];
        // The fixed seed 1 makes the 100000 bytes the same on every run.
        new System.Random(1).NextBytes(big);
        File.WriteAllBytes(Path.Combine(src, "Views", "deep", "b"), big);
        foreach (var scuffled in new[] { false, true })
        {
            var arch = Path.Combine(d, "out" + scuffled);
            var names = new List<string>();
            // The names include a folder with nested content and one name that does not exist.
            // USER_ID is passed as the integer 7.
            Wait(cb => Archivizer.PackArchive(new Dictionary<string, object> { { "USER_ID", 7 } }, src, new[] { "a", "Views", "missing" }, arch, null, cb, scuffled));
            // A plain archive starts with 0x1F, the first byte of the gzip signature. A scuffled
            // one must not start with it.
            Assert.Equal(scuffled, File.ReadAllBytes(arch)[0] != 0x1F);
            var dst = Path.Combine(d, "dst" + scuffled);
            var header = (ArchiveHeader)Wait(cb => Archivizer.UnpackArchive(arch, dst, names.Add, cb));
            // The integer 7 comes back from the header as the string "7".
            Assert.Equal("7", header.parameters["USER_ID"]);
            // Names are reported relative to the source, with forward slashes and in order. The
            // missing entry is skipped without error.
            Assert.Equal(new[] { "a", "Views/deep/b" }, names);
            Assert.Equal("zażółć", File.ReadAllText(Path.Combine(dst, "a")));
            Assert.Equal(big, File.ReadAllBytes(Path.Combine(dst, "Views", "deep", "b")));
        }
        // The predicate returns true for the header's "7". With that, the unpack ends with a null
        // result and never creates the destination folder.
        Assert.Equal("null", Wait(cb => Archivizer.UnpackArchive(Path.Combine(d, "outTrue"), Path.Combine(d, "no"), null, cb, p => (string)p["USER_ID"] != "8")));
        Assert.False(Directory.Exists(Path.Combine(d, "no")));
        Assert.Empty(Debug.exceptions);
    }
}
