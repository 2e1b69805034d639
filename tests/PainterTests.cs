/*
 * Drives the painter, colour scheme, panel pin, tutorial player, help pop-up, puzzles, ninja game
 * and number picker through App.Do text commands, then checks pixels, component state and
 * Debug.exceptions. OpenPainter starts the app with a solid white 64 px gallery.png written by
 * Gallery, then walks the menu to the painter. At maps texture pixels to screen points so Draw can
 * stroke between them, and Px reads the painted texture back. Active finds the first live
 * component that passes a test, and Solve swaps puzzle pieces into place by clicking them in
 * pairs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELVIREX;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PainterTests
{
    /// <summary>
    /// Writes a solid w by w picture as device/gallery.png under the data folder, creating the
    /// folder first; the painter and the added layer load their picture from it.
    /// </summary>
    static void Gallery(Color c, int w)
    {
        var t = new Texture2D(w, w);
        for (int i = 0; i < w * w; i++) t.SetPixel(i % w, i / w, c);
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "device"));
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "device", "gallery.png"), t.EncodeToPNG());
    }

    // A 64 px picture fills 1080 screen px from x = 420: texture pixel (x, y) is at 16.875 (x + 0.5) (+ 420).
    static string At(float x, float y) { return System.FormattableString.Invariant($"{420 + (x + 0.5f) * 16.875f},{(y + 0.5f) * 16.875f}"); }
    /// <summary>
    /// Reads the painter's own texture, so it sees strokes, undo and redo directly and not through
    /// the screen.
    /// </summary>
    static Color Px(int x, int y) { return Painter.self.tex.GetPixel(x, y); }

    /// <summary>
    /// Fails the test if the drag command answers with any text; with At, Draw(10, 10, 20, 10)
    /// drags from 597.1875,177.1875 to 765.9375,177.1875.
    /// </summary>
    static void Draw(float x0, float y0, float x1, float y1)
    {
        Assert.Equal("", App.Do("drag " + At(x0, y0) + " " + At(x1, y1)));
    }

    /// <summary>
    /// Resources.FindObjectsOfTypeAll also returns inactive objects, so only components active in
    /// the hierarchy count; First throws when nothing matches, which fails the test at once.
    /// </summary>
    static T Active<T>(System.Func<T, bool> match = null) where T : Component
    {
        return Resources.FindObjectsOfTypeAll<T>().First(c => c.gameObject.activeInHierarchy && (match == null || match(c)));
    }

    static void OpenPainter()
    {
        App.Start(true, d => Gallery(Color.white, 64));
        // RightArrow turns the menu to its second page, where the entertainment tile sits.
        App.Do("key RightArrow", "click secondPanel/entertainment", "click View_Entertaiment/painter");
    }

    [Fact]
    public void PainterPaintsShapesLayersPansZoomsAndUndoes() // J46
    {
        OpenPainter();
        Draw(10, 10, 20, 10);
        // The default tool paints black, and the stroke along y = 10 does not reach y = 14.
        Assert.Equal(Color.black, Px(15, 10));
        Assert.Equal(Color.white, Px(15, 14));
        App.Do("click eraser");
        // The eraser paints white over 12 to 18 and leaves the end at 20 black.
        Draw(12, 10, 18, 10);
        Assert.Equal(Color.white, Px(15, 10));
        Assert.Equal(Color.black, Px(20, 10));
        App.Do("click lineTool");
        Draw(10, 30, 30, 50);
        // (20, 40) is the midpoint of the line from (10, 30) to (30, 50).
        Assert.Equal(Color.black, Px(20, 40));
        App.Do("click rectTool");
        Draw(40, 40, 50, 50);
        // The rectangle tool draws only an outline: the edge at y = 40 is black, the centre (45,
        // 45) stays white.
        Assert.Equal(Color.black, Px(45, 40));
        Assert.Equal(Color.white, Px(45, 45));
        // prev undoes the rectangle and next redoes it.
        App.Do("click prev");
        Assert.Equal(Color.white, Px(45, 40));
        App.Do("click next");
        Assert.Equal(Color.black, Px(45, 40));

        App.Do("click sizeBtn");
        // Choosing the size entry that starts with "Gruby" sets the tool radius to 12.
        Active<ListVerticalTextElement>(e => e.label.text.StartsWith("Gruby")).Click();
        Assert.Equal(12, Painter.self.ToolRadius);

        // Rewrites gallery.png as an 8 px red picture, so the new layer comes from it and not the
        // white 64 px one.
        Gallery(Color.red, 8);
        App.Do("click addLayer");
        // The drag moves the layer before accept merges it into the texture.
        App.Do("drag " + At(32, 32) + " " + At(40, 32), "click accept");
        Assert.Equal(Color.red, Px(54, 32));
        Assert.NotEqual(Color.red, Px(20, 32));

        var zoom = Painter.self.img.transform.parent;
        // A pan drag moves the zoom parent with the pointer, from x = 960 to 1060.
        App.Do("drag 960,540 1060,540 1");
        Assert.Equal(1060, zoom.position.x, 1);
        App.Do("wheel 960,540 3");
        Assert.True(zoom.localScale.x > 1.1f);
        Assert.True(Painter.self.painterSheet.running);
        Assert.Empty(Debug.exceptions);
    }

    /// <summary>
    /// Each AddEvent records the texture with red channel i; i / 255f turns back into byte i
    /// through Color32, so the undo position can be read from pixel (0, 0).
    /// </summary>
    [Fact]
    public void UndoAndRedoGoInOrderAndKeepFiftySteps()
    {
        OpenPainter();
        var e = Painter.self.events;
        for (int i = 1; i <= 55; i++)
        {
            Painter.self.tex.SetPixel(0, 0, new Color(i / 255f, 0, 0));
            e.AddEvent();
        }
        e.Undo(); e.Undo();
        Assert.Equal(53, ((Color32)Px(0, 0)).r);
        e.Redo();
        Assert.Equal(54, ((Color32)Px(0, 0)).r);
        // 55 states were recorded but 60 undos stop at red 5: the history keeps 50 steps back from
        // 55.
        for (int i = 0; i < 60; i++) e.Undo();
        Assert.Equal(5, ((Color32)Px(0, 0)).r);
        Assert.False(Painter.self.prev.interactable);
        // A new AddEvent after undoing drops the redo states, so Redo leaves the blue pixel and
        // disables next.
        Painter.self.tex.SetPixel(0, 0, Color.blue);
        e.AddEvent();
        e.Redo();
        Assert.Equal(Color.blue, Px(0, 0));
        Assert.False(Painter.self.next.interactable);
        // With a single recorded state there is nothing to undo to, so prev stays disabled.
        e.Clear(); e.AddEvent(); e.Undo();
        Assert.False(Painter.self.prev.interactable);
    }

    [Fact]
    public void WordTypeColoursFollowTheSchemeReadAtStartAndOnChange() // J47
    {
        App.Start(true, d =>
        {
            Directory.CreateDirectory(Path.Combine(d, "Config"));
            // The colorCode variant starts at index 1, so the extended scheme is read at start.
            File.WriteAllText(Path.Combine(d, "Config", "settings.json"), "{\"Variants\":[{\"name\":\"colorCode\",\"type\":1,\"version\":0,\"variants\":[\"simpleColors\",\"extendedColors\"],\"current\":1}]}");
        });
        var cc = ColorsController.Instance;
        App.Do("click mainPanel/sentenceMaker");
        var eat = Resources.FindObjectsOfTypeAll<View_MainElement>().First(t => t.gameObject.activeInHierarchy && t.pictogram.id == 3);
        // The test expects the tile for pictogram 3 to take the colour of type 2 from the extended
        // scheme.
        Assert.Equal(cc.extendedColors[cc.GetMyTypeColorID(2)], eat.GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(cc.extendedColors[2], cc.GetMyColor(4));
        Assert.Equal("pronouns", cc.GetMyTypeNamePlural(4));
        Settings.GetVariantsObj("colorCode").current = 0;
        // Changing current alone is not enough; ValueChanged makes the controller switch to the
        // simple scheme, whose indices differ: type 4 moves from extendedColors[2] to
        // simpleColors[5].
        Settings.self.ValueChanged("colorCode");
        Assert.Equal(cc.simpleColors[5], cc.GetMyColor(4));
        Assert.Equal(cc.simpleColors[1], cc.GetMyColor(2));
    }

    [Fact]
    public void DraggingThePinResizesItsPanel() // J48
    {
        OpenPainter();
        var pin = Host.Find("panel/pin").transform.position;
        // Drags the pin 96 screen px to the right of where it lies.
        App.Do(System.FormattableString.Invariant($"drag panel/pin {pin.x + 96},{pin.y}"));
        Assert.Equal(0.25f, ((RectTransform)Host.Find("panel/tools").transform).anchorMax.x, 3);
    }

    [Fact]
    public void TutorialListPlaysTheChosenClip() // J49
    {
        App.Start(true);
        // The two ok clicks close the two version notes shown after start.
        Assert.Contains("Wybierz poradnik", App.Do("click ok", "click ok", "key RightArrow", "click secondPanel/help", "show"));
        Active<ListVerticalTextElement>(e => e.label.text == "Układanie zdań").Click();
        App.Do("wait 2.5");
        var player = Tutorial.Instance.player;
        Assert.True(player.isPlaying);
        Assert.Contains("Tutorial/timer: 00:02", App.Do("show"));
        Assert.Equal(120, player.clip.length);
        App.Do("click Tutorial/right", "click Tutorial/playPause");
        Assert.False(player.isPlaying);
        // The right button loads the next clip, 180 s long, and playPause pauses it.
        Assert.Equal(180, player.clip.length);
        Tutorial.Instance.progressBar.value = 0.5f;
        // Setting the progress bar seeks the player: 0.5 of 180 s is 90 s.
        Assert.Equal(90, player.time, 1);
        App.Do("click Tutorial/list", "click ListController/close");
        Assert.True(View_Menu.Instance.gameObject.activeSelf);
        Assert.False(Tutorial.Instance.gameObject.activeSelf);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void HelpPopUpShowsChaptersAndReadsOne() // J50
    {
        App.Start(true);
        var s = App.Do("click ok", "click ok", "click View_LeftMenu/helpBtn", "show");
        Assert.Contains("Pomoc dla: <i>Menu</i>", s);
        Assert.Contains(" -  Rozrywka", s);
        Assert.Contains("leftImage/title: Menu główne", s);
        Assert.NotNull(Tutorial_PopUp.Instance.leftImage.img.sprite);
        Active<TutorialChapter>(c => c.ts.title == "Pomoc").OnClick();
        App.Do("click Tutorial_PopUp/read");
        Assert.Equal("Przycisk Pomoc otwiera listę filmów z poradami.", TextToSpeech.LastSpoken);
        App.Do("click Tutorial_PopUp/close");
        Assert.Equal(0, Tutorial_PopUp.Instance.chaptersContainer.childCount);
        Assert.Empty(Debug.exceptions);
    }

    /// <summary>
    /// Each pair of clicks swaps slot i with the slot now holding piece i; order is the live array,
    /// so IndexOf sees every earlier swap and slots below i stay solved.
    /// </summary>
    static void Solve()
    {
        var order = PuzzleGame.Instance.order;
        for (int i = 0; i < order.Length; i++)
            if (order[i] != i) App.Do("click piece" + i, "click piece" + System.Array.IndexOf(order, i));
    }

    [Fact]
    public void PuzzleIsSolvedBySwapsAndShowsTheTime() // J51
    {
        App.Start(true);
        App.Do("click ok", "click ok", "key RightArrow", "click secondPanel/entertainment", "click View_Entertaiment/puzzle", "click ok");
        Active<ListVerticalImage>().Click();
        Active<ListVerticalTextElement>(e => e.label.text == "Łatwy (2x2)").Click();
        Assert.Equal(4, PuzzleGame.Instance.order.Length);
        Solve();
        Assert.Contains("Brawo!", App.Do("show"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void PuzzleCallsBackOnlyWhenEveryPieceIsInPlace()
    {
        App.Start(true);
        int seconds = -1;
        // A 3 by 3 game has nine pieces; the callback receives the elapsed seconds.
        PuzzleGame.Instance.EnableGame(new Texture2D(64, 64), s => seconds = s, 3, 3);
        var order = PuzzleGame.Instance.order;
        var before = (int[])order.Clone();
        // Dragging piece0 onto piece1 swaps the first two entries of order.
        PointerInput.BeginDrag(Host.Find("piece0"));
        PointerInput.Enter(Host.Find("piece1"));
        PointerInput.EndDrag(Host.Find("piece0"));
        Assert.Equal(new[] { before[1], before[0] }, order.Take(2));
        App.Do("wait 3");
        for (int i = 0; i < order.Length; i++)
            if (order[i] != i)
            {
                // The callback must not have fired while any piece is still out of place,
                // including just before the last swap.
                Assert.Equal(-1, seconds);
                PuzzleGame.Instance.Swap(i, System.Array.IndexOf(order, i));
            }
        // After three waited seconds the final swap reports 3 and closes the game.
        Assert.Equal(3, seconds);
        Assert.False(PuzzleGame.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void NinjaScoresACutAndReportsBack() // J52
    {
        App.Start(true);
        App.Do("click ok", "click ok", "key RightArrow", "click secondPanel/entertainment");
        // Shortens the round to 3 seconds so the wait below ends it.
        View_Entertaiment.Instance.ninjaTime = 3;
        App.Do("click View_Entertaiment/ninja");
        Active<PickElement>().GetComponent<UnityEngine.UI.Button>().Press();
        var t = Active<NinjaGame>().field.GetChild(0).position;
        // Cuts through the field's first object with a 600 px upward drag.
        App.Do(System.FormattableString.Invariant($"drag {t.x},{t.y} {t.x},{t.y + 600}"));
        App.Do("wait 3");
        Assert.Matches("Wynik: [1-9]", App.Do("show"));
        Assert.True(StaticElements.Instance.mainCanvas.gameObject.activeSelf);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void NumberPickerGivesTheValues() // J53
    {
        App.Start(true);
        List<int> got = null;
        // Two units: 5 in 0 to 23 and 30 in 0 to 59; the callback receives their values in the
        // same order.
        TimePicker.Create(new List<TimePickerUnit> { new TimePickerUnit(5, 0, 23), new TimePickerUnit(30, 0, 59) }, v => got = v, "Podaj godzinę");
        var rows = Resources.FindObjectsOfTypeAll<TimePickerUnitPrefab>().Where(u => u.gameObject.activeInHierarchy).ToList();
        // Both units share the path name, and the test expects the command to reach the first one:
        // 5 goes up to "06", always two digits.
        App.Do("click TimePicker(Clone)/units/unit(Clone)/up");
        Assert.Equal("06", rows[0].digit.text);
        rows[1].slider.value = 45;
        // Typing 7 into the first unit and setting the second slider to 45 gives the list 7, 45 on
        // ok.
        App.Do("type TimePicker(Clone)/units/unit(Clone)/digit 7", "click TimePicker(Clone)/ok");
        Assert.Equal(new List<int> { 7, 45 }, got);
    }

    [Fact]
    public void PickerWrapsBetweenMinAndMaxAndRejectsOutOfRange()
    {
        App.Start(true);
        // No callback is given and ok is never pressed here.
        TimePicker.Create(new List<TimePickerUnit> { new TimePickerUnit(23, 0, 23) }, null);
        var u = Active<TimePickerUnitPrefab>();
        // Up past the maximum 23 wraps to 0, and Down from 0 wraps back to 23.
        u.Up();
        Assert.Equal("00", u.digit.text);
        u.Down();
        Assert.Equal("23", u.digit.text);
        // 99 lies outside 0 to 23, so the typed value is rejected and both digit and slider keep
        // 23.
        App.Do("type unit(Clone)/digit 99");
        Assert.Equal("23", u.digit.text);
        Assert.Equal(23, u.slider.value);
    }
}
