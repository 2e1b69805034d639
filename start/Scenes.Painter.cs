// The Main scene's painter and games part: the painter with its sheet, tools, shapes, layer template and
// resize pin; the word-type colours; the tutorials with their clips and the help pop-up with the views' titles and chapters;
// the entertainment screen (with the painter's button), the puzzle and the ninja game (on a canvas of its own, as the main canvas is hidden
// while it runs); the "Dialogs/TimePicker" prefab.
using System.Collections.Generic;
using PELVIREX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Scenes
{
    /// <summary>Passes a UI event that carries a value on to calls without one, as a persistent listener with no
    /// argument does; Instantiate re-binds it to the clone.</summary>
    public class ValueRelay : MonoBehaviour
    {
        /// <summary>
        /// The event is created with the component, so AddListener can be called right after
        /// AddComponent.
        /// </summary>
        public UnityEvent call = new UnityEvent();
        /// <summary>
        /// The float or string is dropped, and every listener on `call` runs without it.
        /// </summary>
        public void Float(float f) { call.Invoke(); }
        public void String(string s) { call.Invoke(); }
    }

    /// <summary>
    /// This has the same behaviour as GrGet: it takes the first object the lookup returns, else
    /// adds one with the given active flag.
    /// </summary>
    static T PFind<T>(string name, bool active) where T : Component
    {
        var f = Resources.FindObjectsOfTypeAll(typeof(T));
        return f.Length > 0 ? (T)f[0] : Add<T>(name, null, active);
    }

    /// <summary>
    /// Anchors span from (0, 0) to (maxX, 1), and a zero sizeDelta makes the rect fill that span
    /// exactly. With maxX = 0.2, the rect covers the left fifth of its parent at full height.
    /// </summary>
    static RectTransform PStretch(RectTransform rt, float maxX = 1)
    {
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = new Vector2(maxX, 1);
        rt.sizeDelta = Vector2.zero;
        return rt;
    }

    static RectTransform PImage(string name, Transform parent)
    {
        // The cast assumes CoreChild's objects carry a RectTransform; otherwise it throws.
        return (RectTransform)CoreChild(parent, name, true).AddComponent<Image>().transform;
    }

    static void PTrigger(EventTrigger t, EventTriggerType type, UnityAction a)
    {
        var e = new EventTrigger.Entry();
        e.eventID = type;
        // The event data is discarded, so `a` needs no parameter.
        e.callback.AddListener(d => a());
        t.triggers.Add(e);
    }

    static Color PColor(int rgb)
    {
        // Each channel is the byte cast of a shift, which keeps only the low 8 bits. For example,
        // 0xFFF2CC gives R = 0xFF, G = 0xF2 and B = 0xCC, with alpha always 255.
        return new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
    }

    static partial void BuildPainter()
    {
        // The painter must exist before BuildGames, whose painter button finds it through PFind
        // instead of adding a second Painter.
        BuildPainterTool();
        var cc = PFind<ColorsController>("ColorsController", true);
        cc.picotgramColor = PColor(0xFFFFFF); cc.catalogColor = PColor(0xFFF2CC); cc.selectedButton = PColor(0x6FA8DC);
        cc.unselectedButton = PColor(0xFFFFFF); cc.sendedMessage = PColor(0xD9EAD3); cc.receivedMessage = PColor(0xCFE2F3);
        cc.outstanding = PColor(0xE06666); cc.subMenuTutorial = PColor(0xEEEEEE);
        cc.simpleColors = new[] { PColor(0xFFE066), PColor(0x8BD66B), PColor(0x6FA8DC), PColor(0xF6B26B), PColor(0xF4A6C6), PColor(0xFFFFFF) };
        cc.extendedColors = new[] { PColor(0x6FA8DC), PColor(0x8BD66B), PColor(0xFFE066), PColor(0xF6B26B), PColor(0xD9D9D9), PColor(0xF4A6C6),
            PColor(0xB4A7D6), PColor(0xA2C4C9), PColor(0xC9A27E), PColor(0x999999), PColor(0xFFFFFF) };
        cc.colors = new[] { PColor(0xE06666), PColor(0x6FA8DC), PColor(0x8BD66B), PColor(0xFFE066), PColor(0xB4A7D6) };
        BuildTutorials();
        BuildGames();

        var tp = Prefab<TimePicker>("TimePicker", "Dialogs/TimePicker");
        tp.titleText = CoreText(tp.transform, "title", "");
        tp.container = CoreChild(tp.transform, "units", true).transform;
        var u = CoreChild(tp.transform, "unit", false).AddComponent<TimePickerUnitPrefab>();
        tp.unit = u.gameObject;
        u.digit = CoreChild(u.transform, "digit", true).AddComponent<InputField>();
        u.slider = CoreChild(u.transform, "slider", true).AddComponent<Slider>();
        u.slider.wholeNumbers = true;
        // The slider's float event goes to ValueRelay.Float, which calls the parameterless
        // OnSliderValueChanged.
        var r = u.gameObject.AddComponent<ValueRelay>();
        r.call.AddListener(u.OnSliderValueChanged);
        u.slider.onValueChanged.AddListener(r.Float);
        // The digit field gets its own relay, so ending an edit runs only OnEndEdit and a slider
        // move runs only OnSliderValueChanged.
        r = u.digit.gameObject.AddComponent<ValueRelay>();
        r.call.AddListener(u.OnEndEdit);
        u.digit.onEndEdit.AddListener(r.String);
        CoreButton(u.transform, "up", u.Up);
        CoreButton(u.transform, "down", u.Down);
        CoreButton(tp.transform, "ok", tp.Disable);
    }

    static void BuildPainterTool()
    {
        var p = Add<Painter>("Painter");
        ((RectTransform)p.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        // The painter's canvas comes from the Scenes `canvas` object.
        p.canvas = canvas.GetComponent<Canvas>();
        p.panel = PStretch(Add<RectTransform>("panel", p.transform, false)).gameObject;
        var zoom = Add<RectTransform>("zoom", p.panel.transform);
        // Screen.width and Screen.height are integers, so the centre uses integer division. A
        // 1921-pixel width, for example, puts zoom at x = 960.
        zoom.localPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        p.img = Add<Image>("sheet", zoom);
        var sheet = p.painterSheet = p.img.gameObject.AddComponent<PainterSheet>();
        sheet.painter = p;
        // Its mouseBtnId is 1, it starts disabled, and its OnPSStop event calls sheet.EnableTools.
        sheet.ps = Add<PS>("ps", p.panel.transform);
        sheet.ps.mouseBtnId = 1;
        sheet.ps.enabled = false;
        sheet.ps.OnPSStop.AddListener(sheet.EnableTools);
        // Pointer down, drag and up on the sheet go to OnMouseDown, OnMouseDrag and OnMouseUp. The
        // event data is dropped by PTrigger.
        var trigger = sheet.gameObject.AddComponent<EventTrigger>();
        PTrigger(trigger, EventTriggerType.PointerDown, sheet.OnMouseDown);
        PTrigger(trigger, EventTriggerType.Drag, sheet.OnMouseDrag);
        PTrigger(trigger, EventTriggerType.PointerUp, sheet.OnMouseUp);

        // The line, rect and layer objects sit under zoom, and each receives zoom as
        // sheetScaleTrans.
        p.line = Add<PainterLine>("line", zoom, false);
        p.line.sheetScaleTrans = zoom;
        p.line.obj = (RectTransform)CoreChild(p.line.transform, "obj", true).transform;
        p.line.node1 = PImage("node1", p.line.obj);
        p.line.node2 = PImage("node2", p.line.obj);
        p.line.inter = PImage("inter", p.line.obj);
        p.rect = Add<PainterRect>("rect", zoom, false);
        p.rect.sheetScaleTrans = zoom;
        var rt = p.rect.rect = (RectTransform)CoreChild(p.rect.transform, "rect", true).transform;
        p.rect.lineR = PImage("lineR", rt); p.rect.lineL = PImage("lineL", rt); p.rect.lineU = PImage("lineU", rt);
        p.rect.lineB = PImage("lineB", rt); p.rect.lineRO = PImage("lineRO", rt); p.rect.lineLO = PImage("lineLO", rt);
        p.layer = Add<PainterLayer>("layer", zoom, false);
        p.layer.gameObject.AddComponent<Image>();
        // All three share the painter as their back-reference.
        p.line.painter = p.rect.painter = p.layer.painter = p;

        var tools = Add<Expander>("tools", p.panel.transform);
        // The tool panel covers the left 20% of the painter panel. The pin is placed under the
        // panel, not under the tools.
        PStretch((RectTransform)tools.transform, 0.2f);
        tools.pin = Add<PinController>("pin", p.panel.transform);
        CoreButton(tools.transform, "open", p.Open);
        CoreButton(tools.transform, "addLayer", p.AddLayer);
        p.prev = CoreButton(tools.transform, "prev", p.Undo);
        p.next = CoreButton(tools.transform, "next", p.Redo);
        CoreButton(tools.transform, "brush", () => p.SetTool(0));
        CoreButton(tools.transform, "eraser", () => p.SetTool(1));
        CoreButton(tools.transform, "lineTool", () => p.SetTool(2));
        CoreButton(tools.transform, "rectTool", () => p.SetTool(3));
        var size = Add<PainterToolSizeSlider>("size", tools.transform);
        size.painter = p;
        size.imageRt = Add<RectTransform>("preview", size.transform);
        CoreButton(size.transform, "sizeBtn", size.OnClick);
        // The layer accept and cancel buttons sit in "layerButtons", which is created with the
        // flag false.
        p.layerAcceptBtn = CoreChild(p.panel.transform, "layerButtons", false);
        CoreButton(p.layerAcceptBtn.transform, "accept", p.AcceptLayer);
        CoreButton(p.layerAcceptBtn.transform, "cancel", p.CancelLayer);
    }

    static TutorialStep PStep(string title, string text, TutorialStep.LayoutType layout = TutorialStep.LayoutType.NORMAL)
    {
        // Steps default to the NORMAL layout unless a layout is passed.
        var s = new TutorialStep();
        s.title = title;
        s.text = text;
        s.layout = layout;
        return s;
    }

    static LayoutSet PLayout(Transform parent, string name)
    {
        var l = new LayoutSet();
        // The layout's top object is created with the flag false. Its title, text and image are
        // children of it.
        l.top = CoreChild(parent, name, false);
        l.title = CoreText(l.top.transform, "title", "");
        l.text = CoreText(l.top.transform, "text", "");
        l.img = PImage("img", l.top.transform).GetComponent<Image>();
        return l;
    }

    static void BuildTutorials()
    {
        var t = PFind<Tutorial>("Tutorial", false);
        // The array holds pairs of display name and resource path, so the loop steps by 2, and
        // clips[i + 1] is the path for clips[i].
        string[] clips = { "Pierwsze kroki", "Tutorials/first_steps", "Układanie zdań", "Tutorials/sentences", "Ustawienia", "Tutorials/settings" };
        for (int i = 0; i < clips.Length; i += 2)
        {
            var unit = new TutorialUnit();
            unit.name = clips[i];
            unit.file = clips[i + 1];
            t.tutorials.Add(unit);
            var clip = new VideoClip();
            // The length is computed from the array index, not the tutorial number: i = 0, 2 and 4
            // give 60, 120 and 180.
            clip.length = 60 + 30 * i;
            // Each clip is registered under the tutorial's file path, the same string stored in
            // unit.file.
            Resources.Register(unit.file, clip);
        }
        t.player = Add<VideoPlayer>("player", t.transform);
        t.progressBar = Add<Slider>("progressBar", t.transform);
        // The slider's value is dropped; EditSliderValue is called without it.
        t.progressBar.onValueChanged.AddListener(v => t.EditSliderValue());
        t.title = CoreText(t.transform, "title", "");
        t.timer = CoreText(t.transform, "timer", "00:00");
        CoreButton(t.transform, "left", t.Left);
        CoreButton(t.transform, "right", t.Right);
        CoreButton(t.transform, "playPause", t.PlayPause);
        CoreButton(t.transform, "list", t.OnClick);

        var pop = Add<Tutorial_PopUp>("Tutorial_PopUp", null, false);
        pop.title = CoreText(pop.transform, "title", "");
        pop.leftImage = PLayout(pop.transform, "leftImage");
        pop.centerImage = PLayout(pop.transform, "centerImage");
        pop.chaptersContainer = CoreChild(pop.transform, "chapters", true).transform;
        var ch = Prefab<TutorialChapter>("TutorialChapter");
        ch.gameObject.AddComponent<Image>();
        ch.title = CoreText(ch.transform, "title", "");
        ch.gameObject.AddComponent<Button>().onClick.AddListener(ch.OnClick);
        pop.chapterPrefab = ch.gameObject;
        CoreButton(pop.transform, "read", pop.Read);
        CoreButton(pop.transform, "close", pop.Disable);

        var ue = PFind<UniversalElements>("UniversalElements", true);
        // This is reached only when BuildGrids has not already set rectRenderPrefab. Unlike the
        // Grids renderer, this canvas child gets no Canvas component.
        if (ue.rectRenderPrefab == null)
        {
            var rc = Prefab<RenderCanvas>("RectRender");
            rc.cam = CoreChild(rc.transform, "cam", true).AddComponent<Camera>();
            rc.canvasTransform = CoreChild(rc.transform, "canvas", true).transform;
            ue.rectRenderPrefab = rc.gameObject;
        }
        var left = PFind<View_LeftMenu>("View_LeftMenu", true);
        CoreButton(left.transform, "helpBtn", left.Help);
        var titles = new Dictionary<string, string> { { "View_Login", "Logowanie" }, { "View_Menu", "Menu" }, { "View_Passport", "Paszport" },
            { "View_Resources", "Zasoby" }, { "View_Entertaiment", "Rozrywka" }, { "View_TaskManager", "Zadania" }, { "View_Book", "Książka" },
            { "View_Main", "Układanie zdań" }, { "View_Communicate", "Komunikator" }, { "View_Settings", "Ustawienia" }, { "Tutorial", "Pomoc" },
            { "View_PickElements", "Wybór piktogramów" }, { "View_EditElement", "Edycja piktogramu" }, { "P_MessageDisplay", "Zdanie" } };
        // Titles are matched by the object's exact name. Views whose names are not in the
        // dictionary keep their current viewTitle.
        foreach (View v in Resources.FindObjectsOfTypeAll(typeof(View)))
            if (titles.ContainsKey(v.name)) v.viewTitle = titles[v.name];

        var menu = PFind<View_Menu>("View_Menu", false);
        var help = menu.gameObject.AddComponent<TutorialList>();
        var first = PStep("Menu główne", "W menu wybierzesz tablice, książkę, zadania, rozrywkę, ustawienia i pomoc.", TutorialStep.LayoutType.LEFT);
        // transform.Find returns null when the menu has no direct child named "mainPanel", and the
        // step then has nothing to highlight.
        first.toHighlight = (RectTransform)menu.transform.Find("mainPanel");
        // The first step's sub-menu is a separate TutorialList on a "helpMore" child, created with
        // the flag false.
        first.subMenu = CoreChild(menu.transform, "helpMore", false).AddComponent<TutorialList>();
        first.subMenu.viewTutorial.Add(PStep("Rozrywka", "Przycisk Rozrywka otwiera gry: puzzle i ninja."));
        help.viewTutorial.Add(first);
        help.viewTutorial.Add(PStep("Pomoc", "Przycisk Pomoc otwiera listę filmów z poradami."));
        // The main view gets a separate TutorialList of its own, holding two steps.
        help = PFind<View_Main>("View_Main", false).gameObject.AddComponent<TutorialList>();
        help.viewTutorial.Add(PStep("Tablica", "Dotknij piktogramu, aby dodać go do zdania."));
        help.viewTutorial.Add(PStep("Zdanie", "Pasek zdania czyta ułożone zdanie na głos."));
    }

    static void BuildGames()
    {
        var v = PFind<View_Entertaiment>("View_Entertaiment", false);
        v.result = CoreText(v.transform, "result", "");
        v.ninja = v.gameObject.AddComponent<NinjaGameInterface>();
        CoreButton(v.transform, "puzzle", v.Puzzle);
        CoreButton(v.transform, "ninja", v.Ninja);
        CoreButton(v.transform, "back", v.Back);
        // The painter button reuses the Painter that BuildPainterTool added, because PFind returns
        // an existing one.
        CoreButton(v.transform, "painter", PFind<Painter>("Painter", true).Open);

        var poc = Add<PuzzleOnlyComponent>("PuzzleOnlyComponent");
        poc.textures = new Texture2D[3];
        for (int i = 0; i < 3; i++)
        {
            // Each 64 x 64 texture is a gradient: red is x / 64, green is y / 64 and blue is i /
            // 2, so blue is 0, 0.5 and 1 across the three textures. Pixel (32, 16) of texture 1,
            // for example, is (0.5, 0.25, 0.5).
            var tex = poc.textures[i] = new Texture2D(64, 64);
            for (int y = 0; y < 64; y++)
                for (int x = 0; x < 64; x++)
                    tex.SetPixel(x, y, new Color(x / 64f, y / 64f, i / 2f));
        }
        var pg = Add<PuzzleGame>("PuzzleGame", null, false);
        pg.board = Add<RectTransform>("board", pg.transform);

        // The game canvas is created inactive with a Canvas of its own, outside the main canvas.
        var root = new GameObject("GameCanvas", typeof(RectTransform));
        root.SetActive(false);
        root.AddComponent<Canvas>();
        // Registering the root in `built` lets lookups that walk `built`, such as KbHave, find
        // objects under it.
        built.Add(new KeyValuePair<GameObject, bool>(root, true));
        var ng = Add<NinjaGame>("NinjaGame", root.transform, false);
        ng.field = Add<RectTransform>("field", ng.transform);
        ng.scoreText = CoreText(ng.transform, "score", "0");
    }
}
