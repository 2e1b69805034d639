// The on-screen keyboard (J24), the settings screen (J25), virtual lists (J26), the click sound (J28)
// and switch access (J29), driven through the scene that start/ builds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyrorix;
using PELVIREX;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class KeyboardTests
{
    /// <summary>
    /// Path of the word file that the keyboard saves and loads, under Config in the data folder.
    /// </summary>
    static string Dict { get { return Path.Combine(Application.persistentDataPath, "Config", "keyboard_ditionary"); } }

    static void Keys(params string[] keys)
    {
        // Each click must print nothing, so any output from App.Do fails at the key that caused
        // it.
        foreach (var k in keys) Assert.Equal("", App.Do("click key_" + k));
    }

    static KeyboardCyrorix Open()
    {
        App.Do("click keyboardButton");
        // Returns the keyboard that the click opened.
        return MyKeyboard.currentKeyboard;
    }

    static void Put(string dir, string file, string text)
    {
        // Called from the start callback, so the file exists before the app reads its Config
        // folder.
        Directory.CreateDirectory(Path.Combine(dir, "Config"));
        File.WriteAllText(Path.Combine(dir, "Config", file), text);
    }

    static string Variant(string name, int current, params string[] variants)
    {
        // Builds a type 1 variant setting in which current indexes the variants, so Variant("a",
        // 1, "yes", "no") starts on no.
        return "{\"name\":\"" + name + "\",\"type\":1,\"version\":0,\"variants\":[\"" + string.Join("\",\"", variants) + "\"],\"current\":" + current + "}";
    }

    [Fact]
    public void Keyboard_TypesInLayoutsSuggestsReadsAndKeepsWords()
    {
        App.Start(true);
        var kb = Open();
        // Shift gives one capital K and is then turned off, alt gives ą, ?123 gives the digit 1
        // and ABC returns to letters.
        Keys("a", "l", "a", "space", "shift", "K", "shift", "o", "alt", "ą", "alt", "?123", "1", "ABC");
        var e = Host.Find("key_e");
        // Holding e for a second brings up ę, which is clicked while e is still down.
        PointerInput.Down(e);
        App.Do("wait 1", "click key_ę");
        PointerInput.Up(e);
        Assert.Equal("ala Koą1ę", kb.input.text);

        // The selection covers Koą1ę; typing a replaces it, and the first suggestion is ala.
        kb.input.selectionAnchorPosition = 4;
        kb.input.selectionFocusPosition = 9;
        PointerInput.Click(kb.input.gameObject);
        Keys("a");
        Assert.Equal("ala", kb.su[0].text);
        // Taking the suggestion and reading speaks ala ala.
        App.Do("click suggestion0", "click ReadGo");
        Assert.Equal("ala ala", TextToSpeech.LastSpoken);
        // Enter closes the keyboard and writes the word file, which is carried into a fresh start
        // to show the word is kept.
        Keys("enter");
        Assert.True(MyKeyboard.currentKeyboard == null);
        var words = File.ReadAllText(Dict);

        App.Start(true, d => Put(d, "keyboard_ditionary", words));
        kb = Open();
        Keys("a");
        Assert.Equal("ala", kb.su[0].text);
        App.Do("click CloseGo");
        Assert.True(MyKeyboard.currentKeyboard == null);
        Assert.Empty(UnityEngine.Debug.exceptions);
    }

    [Fact]
    public void Keyboard_LayoutFollowsTheLanguage()
    {
        App.Start(true);
        var first = new Dictionary<string, string>();
        var was = Lang.GetCurrentLanguage();
        // The finally restores the language that was set before the loop.
        try
        {
            foreach (var lang in new[] { "English", "Polish", "German", "French", "Macedonian", "Czech" })
            {
                Lang.SetLanguage(lang);
                var names = Open().keyboard.GetKeys().Select(k => k.name).ToList();
                // Records the first and sixth key names, plus +alt when an alt key exists.
                first[lang] = names[0] + names[5] + (names.Contains("key_alt") ? "+alt" : "");
                // For Czech the alt click must print nothing, so the entry is only the second key
                // name after alt.
                if (lang == "Czech") first[lang] = App.Do("click key_alt") + MyKeyboard.currentKeyboard.keyboard.GetKeys()[1].name;
                App.Do("click CloseGo");
            }
        }
        finally { Lang.SetLanguage(was); }
        Assert.Equal("key_qkey_y", first["English"]);
        Assert.Equal("key_qkey_y+alt", first["Polish"]);
        Assert.Equal("key_qkey_z+alt", first["German"]);
        Assert.StartsWith("key_a", first["French"]);
        Assert.StartsWith("key_љ", first["Macedonian"]);
        Assert.Equal("key_ě", first["Czech"]);
    }

    [Fact]
    public void Keyboard_LearnsWordsByRecencyAndSkipsSingleLetters()
    {
        App.Start(true);
        var kb = Open();
        // Types alfa, then ala, then a, then a again: the suggestions for a put ala before alfa,
        // and the lone letter a is not learned.
        Keys("a", "l", "f", "a", "space", "a", "l", "a", "space", "a", "space", "a");
        Assert.Equal(new[] { "ala", "alfa", "" }, kb.su.Select(s => s.text));
        // Finishing alfa again makes it the most recent, so it moves to the front.
        Keys("l", "f", "a", "space", "a");
        Assert.Equal(new[] { "alfa", "ala", "" }, kb.su.Select(s => s.text));
        Keys("enter");
        // The word file holds only the two words and not a.
        Assert.Equal(new List<string> { "ala", "alfa" }, (List<string>)IO.LoadFromFile(Dict));
    }

    static void ChangeAll(string password)
    {
        // Turns the click sound on, picks the second colour code, types a password and turns
        // switch mode on.
        App.Do("key RightArrow", "click secondPanel/settings", "click cat_sound", "click clickSound/switch", "click cat_appearance",
            "click colorCode", "click ListVerticalTextElement(Clone)#1/button", "click cat_security", "type password/inputField " + password,
            "click cat_switch", "click switch_mode/switch");
        // The switch time slider is only shown once switch mode is on; 3 moves it off its value of
        // 2.
        var slider = Host.Find("switch_time").GetComponentInChildren<Slider>();
        Assert.True(slider.gameObject.activeInHierarchy);
        slider.value = 3f;
    }

    [Fact]
    public void Settings_CancelPutsBackAndOkStoresAcrossRestarts()
    {
        App.Start(true);
        ChangeAll("tajne");
        Assert.Equal("yes", Settings.GetVariantsObj("clickSound").GetCurrentVariant());
        // Cancel must put every changed setting back and hide the switch time row again.
        App.Do("click cancelBtn");
        Assert.Equal("no", Settings.GetVariantsObj("clickSound").GetCurrentVariant());
        Assert.Equal(0, Settings.GetVariantsObj("colorCode").current);
        Assert.Equal(2f, ((FloatObj)Settings.GetSettingObj("switch_time")).value);
        Assert.Equal("", Settings.GetInputFieldObj("password").GetValue());
        Assert.False(Host.Find("switch_time").activeSelf);

        ChangeAll("tajne");
        App.Do("click okBtn");
        Assert.Contains("View_Menu", App.Do("show"));
        var file = File.ReadAllText(Settings.self.SettingsPath);
        // OK saves the settings file, which must not hold the typed password as plain text.
        Assert.DoesNotContain("tajne", file);

        // The saved file is fed into a fresh start, so the values must survive a restart.
        App.Start(true, d => Put(d, "settings.json", file));
        Assert.Equal("yes", Settings.GetVariantsObj("clickSound").GetCurrentVariant());
        Assert.Equal(1, Settings.GetVariantsObj("colorCode").current);
        Assert.Equal(3f, ((FloatObj)Settings.GetSettingObj("switch_time")).value);
        // Cancel also leaves the stored password and the field text unchanged.
        App.Do("key RightArrow", "click secondPanel/settings", "click cat_security", "type password/inputField inne", "click cancelBtn");
        Assert.Equal("tajne", Settings.GetInputFieldObj("password").GetValue());
        Assert.Equal("tajne", Host.Find("password/inputField").GetComponent<InputField>().text);
        Assert.Empty(UnityEngine.Debug.exceptions);
    }

    [Fact]
    public void Settings_DependentRowsFollowTheirParentsDownTheChain()
    {
        // a starts on no; b shows when a is yes and c when b is x; d depends on a being no but
        // sits in no category.
        App.Start(true, d => Put(d, "settings.json", "{\"InputFields\":[{\"name\":\"d\",\"type\":0,\"value\":\"\",\"parents\":[{\"parentName\":\"a\",\"parentExpectedValues\":[\"no\"]}]}],\"Variants\":[" + Variant("a", 1, "yes", "no") + ","
            + "{\"name\":\"b\",\"type\":1,\"version\":0,\"variants\":[\"x\",\"y\"],\"current\":0,\"parents\":[{\"parentName\":\"a\",\"parentExpectedValues\":[\"yes\"]}]},"
            + "{\"name\":\"c\",\"type\":1,\"version\":0,\"variants\":[\"x\",\"y\"],\"current\":0,\"parents\":[{\"parentName\":\"b\",\"parentExpectedValues\":[\"x\"]}]}],"
            + "\"Categories\":[{\"categoryName\":\"test\",\"list\":[{\"name\":\"a\",\"type\":1},{\"name\":\"b\",\"type\":1},{\"name\":\"c\",\"type\":1}]}]}"));
        App.Do("key RightArrow", "click secondPanel/settings", "click cat_test");
        Func<string> shown = () => string.Concat(new[] { "a", "b", "c" }.Where(n => Host.Find(n).activeSelf));
        Assert.Equal("a", shown());
        // Switching a to yes shows b, which is on x, so c shows too; choosing y for b hides c;
        // switching a back hides both.
        App.Do("click a/switch");
        Assert.Equal("abc", shown());
        App.Do("click b", "click ListVerticalTextElement(Clone)#1/button");
        Assert.Equal("ab", shown());
        App.Do("click a/switch");
        Assert.Equal("a", shown());
        App.Do("click okBtn");
        var file = File.ReadAllText(Settings.self.SettingsPath);
        App.Start(true, d => Put(d, "settings.json", file));
        // After saving and restarting, d still names a as its parent.
        Assert.Equal("a", Settings.GetInputFieldObj("d").parents[0].parentName);
    }

    class Row : MonoBehaviour, IDynamicList
    {
        /// <summary>
        /// Holds the last Visible or Invisible call, so the test can count which rows the
        /// controller shows.
        /// </summary>
        public bool shown;
        public void Visible() { shown = true; }
        public void Invisible() { shown = false; }
    }

    [Fact]
    public void VirtualLists_BuildOnlyTheShownRowsAndMoveThemWhileScrolling()
    {
        // Names are padded to two digits, so Tabela11 cannot match inside another table's name.
        App.Start(true, d => File.WriteAllText(Path.Combine(d, "CommunicationTables"),
            "[" + string.Join(",", Enumerable.Range(1, 15).Select(i => "{\"name\":\"Tabela" + i.ToString("00") + "\",\"commands\":[]}")) + "]"));
        // Only the first ten tables are built; scrolling to the bottom brings in Tabela15.
        var s = App.Do("key RightArrow", "click secondPanel/resources", "show");
        Assert.Contains("Tabela10", s);
        Assert.DoesNotContain("Tabela11", s);
        Assert.Contains("Tabela15", App.Do("scroll localScroll 0", "show"));
        var scroll = Host.Find("localScroll").GetComponent<ScrollRect>();
        var ctrl = scroll.GetComponent<InstancesCtrl>();

        var rows = Enumerable.Range(0, 30).Select(i => new GameObject("r" + i, typeof(RectTransform)).AddComponent<Row>()).ToList();
        var vis = scroll.gameObject.AddComponent<VisibilityCtrl>();
        vis.content = ctrl.content;
        // Thirty plain rows under the same content: after three frames ten are shown, and
        // CheckHeight(0) moves the shown window to the end, so row 29 is shown and row 0 is not.
        vis.Init(rows.Select(r => r.gameObject).ToList(), 1);
        App.Do("frames 3");
        Assert.Equal(10, rows.Count(r => r.shown));
        vis.CheckHeight(0f);
        Assert.True(rows[29].shown && !rows[0].shown);
    }

    [Fact]
    public void ClickSound_PlaysOnlyWhileSwitchedOn()
    {
        var output = new StringWriter();
        var was = Console.Out;
        // Output is captured around the whole start because the sound appears as an
        // AudioSource.Play line.
        Console.SetOut(output);
        try
        {
            App.Start(true);
            Open();
            Keys("a", "space");
            // With the sound off at first nothing is printed; after it is switched on and OK is
            // pressed, a key press prints the click.
            App.Do("click CloseGo", "key RightArrow", "click secondPanel/settings", "click cat_sound", "click clickSound/switch", "click okBtn");
            Assert.DoesNotContain("AudioSource.Play", output.ToString());
            Open();
            Keys("a");
            Assert.Contains("AudioSource.Play click", output.ToString());
        }
        finally { Console.SetOut(was); }
    }

    static GameObject Lit()
    {
        // The first active OutlineObject is the element that scanning has lit, or null when none
        // is lit.
        var o = Resources.FindObjectsOfTypeAll<OutlineObject>().FirstOrDefault(x => x.gameObject.activeInHierarchy);
        return o != null ? o.gameObject : null;
    }

    [Fact]
    public void SwitchAccess_ScansClicksFramesAndScrollsAtTheEdge()
    {
        // Switch mode on, medium width and green colour.
        App.Start(true, d => Put(d, "settings.json", "{\"Variants\":[" + Variant("switch_mode", 0, "yes", "no") + ","
            + Variant("switch_width", 1, "thin", "medium", "thick") + "," + Variant("switch_color", 1, "red", "green", "white") + "]}"));
        Assert.NotNull(Lit().GetComponentInParent<View_Menu>());
        var kb = Open();
        // Waits, up to the RunUntil limit of 2000, for scanning to reach key_w.
        Assert.True(Engine.RunUntil(() => Lit() != null && Lit().name == "key_w", 2000));
        App.Do("frames 2");
        var frame = Lit().transform.Find("outline_image");
        // Medium width gives an outline distance of 2 on both axes.
        Assert.Equal(Vector2.one * 2, frame.GetComponent<Outline>().effectDistance);
        Assert.Equal(Color.green, frame.GetComponent<Image>().color);
        // Pressing and then releasing Space, one frame each, clicks the lit key and types w.
        Input.SetKey(KeyCode.Space, true);
        App.Do("frames 1");
        Input.SetKey(KeyCode.Space, false);
        App.Do("frames 1");
        Assert.Equal("w", kb.input.text);

        App.Do("click CloseGo", "key RightArrow", "click secondPanel/settings");
        var scroll = Host.Find("switchPanel").GetComponent<ScrollRect>();
        // Keeping the mouse at the bottom edge for three seconds scrolls the switch panel to its
        // end; the finally moves it back so later input does not start at the edge.
        Input.mousePosition = new Vector3(900, 0, 0);
        try { App.Do("wait 3"); }
        finally { Input.mousePosition = new Vector3(900, 500, 0); }
        Assert.Equal(0f, scroll.verticalNormalizedPosition);
        Assert.Empty(UnityEngine.Debug.exceptions);
    }
}
