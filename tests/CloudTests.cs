// Cloud resources, library, friends, chat and pushes (J30-J38), through the scene that start/ builds, on the
// backend stand-in; the full build begins behind the licence check from a registered install's files.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the full build as a chosen user against a local backend whose state lives in a
/// state.json file. Assertions read that file back to see what the app sent.
/// </summary>
public class CloudTests
{
    /// <summary>
    /// The data folder of the most recent Full start. Server() derives the server folder from it,
    /// so Server() is only usable after Full.
    /// </summary>
    static string data;

    /// <summary>Starts the full build as user (1 jan, 2 anna); patch edits the server's seeded state first.</summary>
    static void Full(string user = "1", Func<string, string> patch = null)
    {
        App.Start(false, d =>
        {
            data = d;
            // Registers the install as the given user id.
            App.Registered(d, userId: user);
            // Without a patch, the server keeps the state it seeds for itself.
            if (patch == null) return;
            string srv = Server();
            // Copies the seed from the build's data folder into the server folder first, so that
            // the patched state.json replaces a complete seed.
            foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data"), "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(srv, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "data"), f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            File.WriteAllText(Path.Combine(srv, "state.json"), patch(File.ReadAllText(Path.Combine(srv, "state.json"))));
        });
        // Sixty frames for the licence check and the first loads before the test goes on.
        App.Do("frames 60");
    }

    static string Server()
    {
        // The server folder sits next to the data folder and is named after it with "_server"
        // appended.
        return Path.Combine(data, "..", Path.GetFileName(data) + "_server");
    }

    static JsonNode State()
    {
        // Re-read on every call, so each assertion sees the server's latest writes.
        return JsonNode.Parse(File.ReadAllText(Path.Combine(Server(), "state.json")));
    }

    static string Open(string tab = "localTab")
    {
        // Opens the resources panel on the given tab and returns the screen dump.
        App.Do("key RightArrow", "click secondPanel/resources", "click " + tab);
        return App.Do("show");
    }

    /// <summary>Presses the resource row whose text starts with text, or its child button, as a pointer would;
    /// under picks the list ("localContainer", "cloudContainer").</summary>
    static void Press(string text, string child = null, string under = "")
    {
        // The first active Text starting with text, limited to paths that contain under. The
        // default "" matches every path.
        var t = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.UI.Text)).Cast<UnityEngine.UI.Text>()
            .First(x => x.gameObject.activeInHierarchy && x.text.StartsWith(text) && Host.PathOf(x.gameObject).Contains(under));
        var p = t.transform;
        while (p.GetComponent<UniversalResource>() == null) p = p.parent;
        var g = child != null ? p.Find(child).gameObject : p.gameObject;
        // Press must report that the button took the press.
        Assert.True(g.GetComponent<UnityEngine.UI.Button>().Press());
        App.Do("frames 30");
    }

    /// <summary>Presses a resource row, then the n-th action of its menu (0 Pobierz, 1 Udostępnij, 2 Usuń) as typed.</summary>
    static void Menu(string row, int n, string under = "")
    {
        Press(row, null, under);
        // The suffix "#n" selects the n-th menu entry created from the ListVerticalTextElement
        // prefab.
        App.Do("click ListVerticalTextElement(Clone)#" + n + "/button");
    }

    [Fact]
    public void J30_MyResourcesShowStatusLocalCloudAndShared()
    {
        Full();
        string s = Open();
        // The status block shows the space used in the cloud.
        Assert.Contains("Wykorzystano", s);
        // The key shown is the USER_FK that App.Registered wrote into PlayerPrefs.
        Assert.Contains("Klucz: <b>JAN-1111-AAAA</b>", s);
        Assert.Contains("Pies", s); // pending share from anna
        // A search for a word that matches nothing hides the pending share.
        App.Do("type searchIF xyz");
        Assert.DoesNotContain("Pies", App.Do("show"));
        // "Pi" matches it again, and switching the display type keeps it listed.
        App.Do("type searchIF Pi", "click displayTypeBtn");
        Assert.Contains("Pies", App.Do("show"));
        Assert.Empty(Debug.exceptions);
        // the stand-in fails GetSharedWithMe on the empty grade of the accepted Piłka; the rest is still listed
        Full("1", t => t.Replace("\"grade\": \"4\"", "\"grade\": \"\"").Replace("\"accepted\": false }", "\"accepted\": false }, { \"resource\": \"1\", \"user\": \"1\", \"accepted\": true }"));
        Assert.Contains("txt: Pies", Open());
    }

    [Fact]
    public void J31_J32_DownloadUploadShareDelete()
    {
        Full();
        // The table is added straight to the communicate view, without going through the UI.
        View_Communicate.Instance.AddView(new CommandView(new JSONObject("{\"name\":\"Tabela\",\"commands\":[{\"pictogramID\":2,\"command\":\"Pić\"}]}")));
        var book = Data.AddView("Książka");
        // One reference, with id 1, pointing at built-in pictogram 2.
        book.references[1] = new PictogramReference { id = 1, pictogramID = 2 };
        book.Save();
        Open();
        // Each item is uploaded from the local list, then downloaded back from the cloud list.
        foreach (string n in new[] { "Tabela", "Książka" })
        {
            Press(n, null, "localContainer");
            App.Do("click PopUpYesNo/yes", "frames 30");
            Menu(n, 0, "cloudContainer");
            App.Do("click Information/ok");
        }
        // The two uploads are owned by user 1, with type "1" for the table and "2" for the book,
        // in upload order.
        Assert.Equal(new[] { "1", "2" }, State()["resources"].AsArray().Where(o => (string)o["owner"] == "1").Select(o => (string)o["type"]));
        // Downloading adds a second copy next to the original, so there are two of each.
        Assert.Equal(2, View_Communicate.Instance.Tables.Count(t => t.name == "Tabela" && t.commands[0].command == "Pić"));
        Assert.Equal(2, Data.GetViewsIDs().Count(id => Data.GetView(id).Name == "Książka" && Data.GetView(id).references.Count == 1));
        Press("Pies", "acceptBtn");
        App.Do("click PopUpYesNo/yes");
        // The count before the download, compared after it.
        int before = Data.customData.customPictograms.Count;
        // Downloading the accepted shared resource adds exactly one custom pictogram.
        Menu("Pies", 0);
        App.Do("click PopUpYesNo/yes", "frames 30", "click Information/ok");
        Assert.Equal(before + 1, Data.customData.customPictograms.Count);
        // The downloaded pictogram is listed locally as "pies". StartsWith is case-sensitive, so
        // this does not hit the shared "Pies".
        Press("pies", null, "localContainer");
        App.Do("click PopUpYesNo/yes", "frames 30");
        var mine = State()["resources"].AsArray().Last();
        Assert.Equal("pies", (string)mine["name"]);
        Assert.Equal("1", (string)mine["owner"]);
        // The new upload carries three files.
        Assert.Equal(3, mine["files"].AsArray().Count);
        Menu("pies", 1, "cloudContainer");
        // Shares with the first contact in the list. The share record that follows is for user
        // "2".
        App.Do("click ContactUnit(Clone)", "click shareBtn");
        Assert.Contains(State()["shares"].AsArray(), o => (string)o["resource"] == (string)mine["id"] && (string)o["user"] == "2");
        App.Do("click Information/ok");
        // Menu entry 2 deletes the upload from the cloud.
        Menu("pies", 2, "cloudContainer");
        App.Do("click PopUpYesNo/yes");
        Assert.DoesNotContain(State()["resources"].AsArray(), o => (string)o["id"] == (string)mine["id"]);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J32_AcceptAndDeclineShares_OverSpaceRefused()
    {
        // Shrinks the quota to 1000.5 bytes, which also puts a fractional value into the number
        // the app parses.
        Full("1", s => s.Replace("\"maxSpace\": \"10485760\", \"modules\": [\"1\", \"2\"]", "\"maxSpace\": \"1000.5\", \"modules\": [\"1\", \"2\"]"));
        Open();
        Press("Pies", "acceptBtn");
        App.Do("click PopUpYesNo/yes");
        // Accepting does not fit in the space left, so it is refused.
        Assert.Contains("Brak wolnego miejsca w chmurze.", App.Do("show"));
        // The refusal leaves the share unaccepted on the server.
        Assert.False((bool)State()["shares"][0]["accepted"]);
        App.Do("click Information/ok");
        // Declining removes the share record completely.
        Press("Pies", "declineBtn");
        App.Do("click PopUpYesNo/yes");
        Assert.Empty(State()["shares"].AsArray());
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("pl-PL"); // decimal comma, while the server sends 1000.5
        try
        {
            // The library's get action must give the same refusal while the culture uses a decimal
            // comma.
            App.Do("click globalTab");
            Press("Piłka");
            App.Do("click ResourceDetail/getBtn", "click PopUpYesNo/yes");
            Assert.Contains("Brak wolnego miejsca w chmurze.", App.Do("show"));
        }
        finally
        {
            // Restored in finally so that later tests do not run under pl-PL.
            CultureInfo.CurrentCulture = culture;
        }
        // own Piłka (2048), then shared Pies (3072 in all) and Piłka (5120): only the last is beyond 4000
        Full("1", s => s.Replace("\"10485760\", \"modules\": [\"1\", \"2\"]", "\"4000\", \"modules\": [\"1\", \"2\"]").Replace("\"mine\": []", "\"mine\": [\"1\"]")
            .Replace("\"accepted\": false", "\"accepted\": true }, { \"resource\": \"1\", \"user\": \"1\", \"accepted\": true"));
        // Each title is followed by a newline in the dump, which separates the plain Piłka entry
        // from the one marked unavailable.
        string shown = Open();
        Assert.Contains("txt: Piłka\n", shown);
        Assert.Contains("txt: Pies\n", shown);
        Assert.Contains("txt: Piłka (niedostępne)", shown);
    }

    [Fact]
    public void ShareIsVisibleOnlyToItsReceiverUntilAccepted()
    {
        // The owner of the shared resource sees it in their own list.
        Full("2"); // anna owns "Pies", shared with jan and not accepted yet
        Assert.Contains("Pies", Open());
        // User 3 is neither owner nor receiver, so the share is not shown.
        Full("3");
        Assert.DoesNotContain("Pies", Open());
        Full("1");
        Open();
        Press("Pies", "acceptBtn");
        App.Do("click PopUpYesNo/yes", "frames 30");
        // Accepting sets the flag on the server.
        Assert.True((bool)State()["shares"][0]["accepted"]);
        Assert.Contains("Pies", App.Do("show"));
        // Once accepted, the row no longer has an accept button.
        Assert.DoesNotContain("acceptBtn", App.Do("show"));
    }

    [Fact]
    public void J33_FriendsAddByKeyUnknownKeyAndDelete()
    {
        Full("3");
        Open();
        // A key that no user holds gives an error message.
        App.Do("click addFriendBtn", "type PopUpText/input NO-SUCH-KEY", "click PopUpText/ok");
        Assert.Contains("Brak użytkownika z podanym kluczem.", App.Do("show"));
        App.Do("click Information/ok", "click addFriendBtn", "type PopUpText/input JAN-1111-AAAA", "click PopUpText/ok");
        Assert.Contains("Dodano przyjaciela Jan Kowalski", App.Do("show"));
        // users[2] is taken as user 3 in the seed, and it now has friend "1".
        Assert.Contains("1", State()["users"][2]["friends"].AsArray().Select(n => (string)n));
        App.Do("click friendsBtn", "click ContactUnit(Clone)/deleteBtn", "click PopUpYesNo/yes");
        // Deleting the contact empties that friends list on the server.
        Assert.Empty(State()["users"][2]["friends"].AsArray());
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J34_LibraryDetailRateAndAdd()
    {
        Full();
        string s = Open("globalTab");
        Assert.Contains("Piktogramy", s);
        Press("Piłka");
        // The detail page shows how many grades exist.
        Assert.Contains("[1 osób]", App.Do("show")); // anna's grade
        // Rating three stars stores the grade "3" and colours the third star yellow.
        App.Do("click ResourceDetail/star3");
        Assert.Equal("3", (string)State()["grades"].AsArray().Last()["grade"]);
        Assert.Equal(Color.yellow, ResourceDetail.Instance.stars[2].color);
        // Getting the resource adds its id "1" to the first user's mine list.
        App.Do("click Information/ok", "click ResourceDetail/getBtn", "click PopUpYesNo/yes");
        Assert.Contains("1", State()["users"][0]["mine"].AsArray().Select(n => (string)n));
    }

    [Fact]
    public void J35_J37_ChatSendPageReplyReadDelete()
    {
        Full();
        App.Do("key RightArrow", "click secondPanel/resources", "click mailerTab", "click MailerContact(Clone)");
        Assert.Contains("Cześć Jan!", App.Do("show"));
        App.Do("type fastResponseIF Dzień dobry", "click Mailer/sendBtn");
        Assert.Contains("Dzień dobry", App.Do("show"));
        // Reading aloud speaks one of the two messages on screen.
        App.Do("click " + "ChatUnitExpendable(Clone)/readBtn");
        Assert.Contains(TextToSpeech.LastSpoken, new[] { "Cześć Jan!", "Dzień dobry" });
        App.Do("click ChatUnitExpendable(Clone)/responseBtn", "type MailComposer/textIF Odpowiedź", "click MailComposer/sendBtn");
        // Sends a PECS message built from the first pickable element.
        App.Do("click Mailer/sendPecsBtn", "click PickElement(Clone)", "click View_PickElements/acceptBtn");
        var pecs = State()["messages"].AsArray().Last();
        Assert.Contains("Start", (string)pecs["content"]);
        // The PECS message also stores a file on the server, at the path the message names.
        Assert.True(File.Exists(Path.Combine(Server(), (string)pecs["file"])));
        // Four messages after this test's three sends.
        Assert.Equal(4, State()["messages"].AsArray().Count);
        // Pages forward and back so that the list is rebuilt before a row is picked.
        App.Do("click Mailer/nextBtn", "click Mailer/backBtn");
        // Of the active chat units, only the user's own message shows a delete button.
        var own = Resources.FindObjectsOfTypeAll(typeof(ChatUnitExpendable)).Cast<ChatUnitExpendable>().First(c => c.gameObject.activeInHierarchy && c.deleteButton.activeSelf);
        App.Do("click " + Host.PathOf(own.deleteButton));
        // Deleting it removes one message on the server.
        Assert.Equal(3, State()["messages"].AsArray().Count);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J36_PollingShowsButtonAndReadStateIsKeptPerFriend()
    {
        Full();
        // Twenty-five seconds let polling find the unread message.
        App.Do("wait 25");
        Assert.True(MessangerService.Instance.newMessageButton.activeSelf);
        App.Do("click newMessageButton", "click MailerContact(Clone)");
        // Opening the chat records client 2 as read up to "1" in the received-messages file.
        Assert.Contains("\"client\":\"2\",\"value\":\"1\"", File.ReadAllText(UserConfig.receivedMessagesPath));
        MessangerService.Instance.AddState("3", "7");
        MessangerService.Instance.AddState("2", "0");
        // After reloading, client 2 still maps to "1" despite AddState("2", "0"), while client 3
        // gets "7".
        MessangerService.Instance.LoadReceivedState();
        Assert.Equal("1", MessangerService.receivedMessages["2"]);
        Assert.Equal("7", MessangerService.receivedMessages["3"]);
    }

    [Fact]
    public void J38_PushesReachTheirHandlers()
    {
        // Replaces the seeded device id with the local one, so pushes meant for that user reach
        // this app.
        Full("1", s => s.Replace("os-anna", OneSignal.DeviceId));
        Open();
        App.Do("click addFriendBtn", "type PopUpText/input ANNA-2222-BBBB", "click PopUpText/ok");
        Assert.Contains("Masz nowego znajomego", App.Do("show"));
        Press("Pies", "acceptBtn");
        App.Do("click PopUpYesNo/yes", "frames 30");
        Menu("Pies", 1);
        App.Do("click ContactUnit(Clone)", "click shareBtn");
        Assert.Contains("Masz nowe udostępnienie", App.Do("show"));
        App.Do("click mailerTab", "click MailerContact(Clone)", "type fastResponseIF Hej", "click Mailer/sendBtn");
        Assert.Contains("Nowa wiadomość od: 1", App.Do("show"));
        // Each push type is delivered from "2", starting with the resources view closed and the
        // menu open.
        foreach (var type in new[] { "Message", "NewFriend", "SharedResource" })
        {
            View_Resources.Instance.Disable();
            View_Menu.Instance.Enable();
            OneSignal.Deliver(new System.Collections.Generic.Dictionary<string, object> { { "type", type }, { "from", "2" } }, true);
            App.Do("frames 60");
            Assert.True(View_Resources.Instance.gameObject.activeSelf);
            // Every type opens the resources view. Only SharedResource leaves the mailer closed.
            Assert.Equal(type != "SharedResource", View_Resources.Instance.mailer.IsActive());
        }
        Assert.Contains("Hej", App.Do("click mailerTab", "click MailerContact(Clone)", "show"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J37_MySentenceFullScreen()
    {
        App.Start(true);
        // Taps through the two opening dialogs, builds a sentence from the first grid element and
        // shows it full screen.
        App.Do("click ok", "click ok", "click sentenceMaker", "click View_Main/grid/content/View_MainElement(Clone)", "click showSentenceBtn");
        Assert.Contains("P_MessageDisplay/parentContainer/BarElement(Clone)/text: dom", App.Do("show"));
        App.Do("click P_MessageDisplay/closeBtn");
        Assert.Contains("View_Main/sentenceBar/BarElement(Clone)/text: dom", App.Do("show"));
        // Closing returns the sentence to the bar and hides the full-screen display.
        Assert.False(Host.Find("P_MessageDisplay").activeSelf);
        Assert.Empty(Debug.exceptions);
    }
}
