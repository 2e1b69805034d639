// The grids' part of the Main scene: the tile prefabs, the grids of the main screen, the communicator
// and the picker, the sentence bar, the enlarged pictogram, the new-pictogram chooser, the pictogram editor, the
// grid settings dialog, the PDF printer with its page renderer and SimplePDF's test page, the tree list prefab and the small parts.
// Objects that an earlier part added are found and completed, never added twice.
using System;
using System.Reflection;
using PELVIREX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void BuildGrids()
    {
        GrGet<PictogramTypes>("PictogramTypes");
        GrGet<ColorsController>("ColorsController");
        GrGet<PercentageLoader>("PercentageLoader", false);
        var renderer = Prefab<RenderCanvas>("Renderer");
        renderer.cam = CoreChild(renderer.transform, "cam", true).AddComponent<Camera>();
        renderer.cam.backgroundColor = Color.white;
        renderer.canvasTransform = CoreChild(renderer.transform, "canvas", true).AddComponent<Canvas>().transform;
        // The row prefab is read from StaticElements, and it gets an Image only when it exists and
        // lacks one, so running this part again never stacks a second Image on it.
        var rowPrefab = GrGet<StaticElements>("StaticElements").listVerticalPrefab;
        if (rowPrefab != null && rowPrefab.GetComponent<Image>() == null) rowPrefab.AddComponent<Image>();
        var ue = GrGet<UniversalElements>("UniversalElements");
        // This fills rectRenderPrefab only when it is empty. BuildTutorials makes the same check
        // with its own "RectRender" prefab, so whichever part runs first supplies the one that is
        // kept.
        if (ue.rectRenderPrefab == null) ue.rectRenderPrefab = renderer.gameObject;

        // PickElement and BarElement are the same tile type. BarElement differs only by the
        // TopBarReplace and MovableController added to it below.
        var pick = GrTile<PickElement>("PickElement");
        var bar = GrTile<PickElement>("BarElement");
        bar.gameObject.AddComponent<TopBarReplace>();
        bar.gameObject.AddComponent<MovableController>();
        var command = GrTile<PCommand>("PCommand");
        command.gameObject.AddComponent<MovableController>();
        command.microphoneIcon = CoreChild(command.transform, "microphone", true).AddComponent<Image>();
        // The microphone icon starts disabled.
        command.microphoneIcon.enabled = false;
        command.fillImage = CoreChild(command.transform, "fill", true).AddComponent<Image>();
        var table = GrTile<TablePrefab>("TablePrefab");
        table.fillImage = CoreChild(table.transform, "fill", true).AddComponent<Image>();
        // The table's image placeholder is a blank 2 x 2 sprite from GrSprite.
        table.placeholderForImage = GrSprite();
        var mainTile = GrTile<View_MainElement>("View_MainElement");
        mainTile.invisible_image = CoreChild(mainTile.transform, "invisible_image", false).AddComponent<Image>();
        // Each tile carries a Shadow that starts disabled.
        mainTile.gameObject.AddComponent<Shadow>().enabled = false;
        var trigger = mainTile.gameObject.AddComponent<EventTrigger>();
        // Pointer down and pointer up reach the tile through GrDown and GrUp. The method names are
        // passed as strings, so they must match those static methods exactly.
        GrTrigger(trigger, EventTriggerType.PointerDown, mainTile, "GrDown");
        GrTrigger(trigger, EventTriggerType.PointerUp, mainTile, "GrUp");

        var main = GrGet<View_Main>("View_Main", false);
        // The main view's grid clones mainTile, which carries the pointer triggers set up just
        // above.
        main.container = GrGrid("grid", main.transform, mainTile.gameObject);
        main.sentenceBar = Add<SentenceBar>("sentenceBar", main.transform);
        // The sentence bar is its own container and fills itself with clones of the bar tile.
        main.sentenceBar.container = main.sentenceBar.transform;
        main.sentenceBar.elementPrefab = bar.gameObject;
        CoreButton(main.transform, "editBtn", main.EditMode);
        CoreButton(main.transform, "homeBtn", main.Home);
        CoreButton(main.transform, "newPictogramBtn", main.NewPictogram);

        var one = Add<View_OneElement>("View_OneElement", null, false);
        CoreButton(one.transform, "addBtn", one.AddToExpression);
        CoreButton(one.transform, "closeBtn", one.Disable);

        var com = GrGet<View_Communicate>("View_Communicate", false);
        // The communicator holds two separate grids: "tables" clones TablePrefab and "commands"
        // clones PCommand.
        com.tablesContainer = GrGrid("tables", com.transform, table.gameObject);
        com.container = GrGrid("commands", com.transform, command.gameObject);
        var delete = Add<CommandDeleteArea>("deleteDropArea", com.transform, false);
        delete.shiftID = 5;
        delete.gameObject.AddComponent<MovableController>();
        com.deleteDropArea = delete.gameObject;
        CoreButton(com.transform, "tablesBtn", com.Enable);

        var picker = GrGet<View_PickElements>("View_PickElements", false);
        picker.container = GrGrid("grid", picker.transform, pick.gameObject);
        picker.tabs = CoreChild(picker.transform, "tabs", true).transform;
        var tab = Prefab<Button>("Tab");
        tab.gameObject.AddComponent<Image>();
        CoreText(tab.transform, "text", "");
        picker.tabPrefab = tab.gameObject;
        // The "picked" strip is a plain RectTransform sized 800 x 100 under the picker. It uses
        // the same pick tile as the picker's grid for the pictograms chosen so far.
        picker.picked = Add<RectTransform>("picked", picker.transform);
        picker.picked.sizeDelta = new Vector2(800, 100);
        picker.pickedPrefab = pick.gameObject;
        picker.rendererPrefab = renderer.gameObject;
        CoreButton(picker.transform, "acceptBtn", picker.Accept);
        CoreButton(picker.transform, "cancelBtn", picker.Cancel);

        var edit = GrGet<View_EditElement>("View_EditElement", false);
        CoreButton(edit.transform, "acceptBtn", edit.Accept);
        CoreButton(edit.transform, "closeBtn", edit.Close);

        var np = Add<View_NewPictogramType>("View_NewPictogramType", null, false);
        CoreButton(np.transform, "duplicate", np.Duplicate);
        CoreButton(np.transform, "fromPC", np.AddFromPC);
        CoreButton(np.transform, "fromGallery", np.AddFromGallery);
        CoreButton(np.transform, "fromCamera", np.AddFromCamera);
        CoreButton(np.transform, "myPictogram", np.AddMyPictogram);
        CoreButton(np.transform, "close", np.InvokeAndDisable);
        Add<PictogramEditMenu>("PictogramEditMenu", null, false);

        var gs = Add<GridContainerSettings>("GridContainerSettings", null, false);
        // The lambdas drop the slider value and call the parameterless handlers. Columns range
        // from 2 to 10 and rows from 1 to 8, in whole numbers.
        gs.colsSlider = GrSlider(gs.transform, "colsSlider", 2, 10, v => gs.OnColsChange());
        gs.rowsSlider = GrSlider(gs.transform, "rowsSlider", 1, 8, v => gs.OnRowsChange());
        gs.spacingSwitch = Add<VariantsSwitch_View>("spacingSwitch", gs.transform);
        // The switch offers the names of GridContainer.SpacingSize in declaration order.
        gs.spacingSwitch.values.AddRange(Enum.GetNames(typeof(GridContainer.SpacingSize)));
        gs.spacingSwitch.valueTxt = CoreText(gs.spacingSwitch.transform, "value", "");
        CoreButton(gs.spacingSwitch.transform, "next", gs.spacingSwitch.Next);
        CoreButton(gs.transform, "connect", gs.ConnectOrNot);
        // These three buttons pass the fixed style numbers 3, 4 and 5 to ChooseStyle.
        CoreButton(gs.transform, "scroll", () => gs.ChooseStyle(3));
        CoreButton(gs.transform, "pages", () => gs.ChooseStyle(4));
        CoreButton(gs.transform, "scrollbar", () => gs.ChooseStyle(5));
        CoreButton(gs.transform, "sorting", gs.ChangeSortingOrder);
        CoreButton(gs.transform, "accept", gs.Accept);
        CoreButton(gs.transform, "close", gs.Close);

        var pdf = Add<GridToPDF>("GridToPDF", null, false);
        pdf.samplePage = Add<RectTransform>("samplePage", pdf.transform);
        pdf.samplePage.sizeDelta = new Vector2(1414, 1000);
        var rows = CoreChild(pdf.samplePage, "rows", true).AddComponent<VerticalLayoutGroup>().transform;
        // The sample page always holds 8 rows of 8 cells, so there are 64 cells. The cell in row r
        // and column c is stored at r * 8 + c; for example, row 2, column 3 lands at index 19.
        pdf.cells = new GameObject[64];
        for (int r = 0; r < 8; r++)
        {
            var row = CoreChild(rows, "row" + r, true);
            // Each row object is also kept in rowsGo in creation order, row0 to row7.
            pdf.rowsGo.Add(row);
            for (int c = 0; c < 8; c++) pdf.cells[r * 8 + c] = CoreChild(row.transform, "cell" + c, true).AddComponent<Image>().gameObject;
        }
        pdf.elementPrefab = pick.gameObject;
        pdf.rendererPrefab = renderer.gameObject;
        // Both PDF sliders run from 1 to 8, matching the 8 x 8 cells above. They start at the
        // dialog's current cols and rows values.
        pdf.colsSlider = GrSlider(pdf.transform, "colsSlider", 1, 8, v => pdf.SetColsFromSlider(), pdf.cols);
        pdf.rowsSlider = GrSlider(pdf.transform, "rowsSlider", 1, 8, v => pdf.SetRowsFromSlider(), pdf.rows);
        pdf.generateBtn = CoreButton(pdf.transform, "generateBtn", pdf.Generate);
        pdf.openBtn = CoreButton(pdf.transform, "openBtn", pdf.OpenPDF);
        CoreButton(pdf.transform, "horizontal", pdf.SetHorizontal);
        CoreButton(pdf.transform, "vertical", pdf.SetVertical);
        CoreButton(pdf.transform, "close", pdf.Close);

        // Unlike the other prefabs here, this one gets a second argument,
        // "Prefabs/HierarchyContainer".
        var hc = Prefab<HierarchyContainer>("HierarchyContainer", "Prefabs/HierarchyContainer");
        // The viewport is 400 x 500, and its "content" child holds the vertical layout. That child
        // serves as both layout and content.
        var viewport = CoreChild(hc.transform, "viewport", true).GetComponent<RectTransform>();
        viewport.sizeDelta = new Vector2(400, 500);
        hc.layout = CoreChild(viewport, "content", true).AddComponent<VerticalLayoutGroup>();
        hc.content = hc.layout.transform;
        hc.scrollbarVertical = CoreChild(hc.transform, "scrollbar", true);
        hc.scrollbarVertical.AddComponent<Scrollbar>();
        // The closed, opened and leaf icons are three separate blank sprites.
        hc.closed = GrSprite(); hc.opened = GrSprite(); hc.leaf = GrSprite();
        var hrow = Prefab<HierarchyContainerRow>("HierarchyRow");
        hrow.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 50);
        hrow.image = CoreChild(hrow.transform, "icon", true).AddComponent<Image>();
        // The row's button sits on its icon image, so a tap on the icon calls hrow.Action.
        hrow.button = hrow.image.gameObject.AddComponent<Button>();
        hrow.button.onClick.AddListener(hrow.Action);
        hrow.rowContent = CoreChild(hrow.transform, "rowContent", true).GetComponent<RectTransform>();
        hc.rowPrefab = hrow.gameObject;
        var panel = Prefab<LayoutElement>("TextPanel");
        CoreText(panel.transform, "title", "");
        hc.textpanelPrefab = panel.gameObject;

        var simple = Add<SimplePDF>("SimplePDF", null, false);
        simple.button = CoreChild(simple.transform, "openBtn", false).AddComponent<Button>();
        simple.button.onClick.AddListener(simple.OpenPDF);
        simple.t = CoreText(simple.transform, "t", "");
        // Close works through a SelfDisable component added to the SimplePDF object itself.
        CoreButton(simple.transform, "close", simple.gameObject.AddComponent<SelfDisable>().Disable);
        // The test page is reached only from the PDF dialog's testPageBtn, which activates the
        // SimplePDF object.
        CoreButton(pdf.transform, "testPageBtn", () => simple.gameObject.SetActive(true));

        // The cascade panel is an Animator object with a ContainerCascade child named "list".
        var cascade = Add<Animator>("cascadePanel", null, false);
        Add<ContainerCascade>("list", cascade.transform);
        var module = Add<ModuleSwitch>("moduleSwitch");
        module.sceneID = 0;
        module.gameObject.AddComponent<Button>().onClick.AddListener(module.OnClick);
    }

    /// <summary>
    /// The first object of type T that the lookup returns is reused; otherwise a new one is added
    /// with the given active flag. If several exist, only the first one returned is used.
    /// </summary>
    static T GrGet<T>(string name, bool active = true) where T : Component
    {
        var found = Resources.FindObjectsOfTypeAll(typeof(T));
        return found.Length > 0 ? (T)found[0] : Add<T>(name, null, active);
    }

    /// <summary>A tile prefab: image, label, checkmark place with its mark, a button calling OnClick.</summary>
    static T GrTile<T>(string name) where T : GridElement
    {
        // Every tile gets a root Image and a Button whose click calls the tile's own OnClick. The
        // checkmark place and its mark are created with the flag false.
        var e = Prefab<T>(name);
        e.image = CoreChild(e.transform, "image", true).AddComponent<Image>();
        e.text = CoreText(e.transform, "text", "");
        e.checkPlace = CoreChild(e.transform, "checkPlace", false).AddComponent<Image>();
        e.mark = CoreChild(e.checkPlace.transform, "mark", false);
        e.gameObject.AddComponent<Image>();
        e.gameObject.AddComponent<Button>().onClick.AddListener(e.OnClick);
        return e;
    }

    /// <summary>A grid of 1600 x 800 with its layout content, pages panel and scrollbar.</summary>
    static GridContainer GrGrid(string name, Transform parent, GameObject prefab)
    {
        var g = Add<GridContainer>(name, parent);
        // Every grid is 1600 x 800. Its ScrollRect scrolls the "content" child, which holds the
        // GridLayoutGroup.
        g.GetComponent<RectTransform>().sizeDelta = new Vector2(1600, 800);
        g.elementPrefab = prefab;
        g.content = CoreChild(g.transform, "content", true).GetComponent<RectTransform>();
        g.content.gameObject.AddComponent<GridLayoutGroup>();
        g.scroll = g.gameObject.AddComponent<ScrollRect>();
        g.scroll.content = g.content;
        // The pages panel and the scrollbar are created with the flag false, alongside one
        // another, so the grid carries parts for both paging and scrolling.
        g.pagesPanel = CoreChild(g.transform, "pages", false);
        CoreButton(g.pagesPanel.transform, "previous", g.PreviousPage);
        CoreButton(g.pagesPanel.transform, "next", g.NextPage);
        g.pageTxt = CoreText(g.pagesPanel.transform, "page", "");
        g.scrollbar = CoreChild(g.transform, "scrollbar", false);
        g.scrollbar.AddComponent<Scrollbar>();
        CoreButton(g.transform, "settingsBtn", g.OpenSettings);
        CoreButton(g.transform, "printBtn", g.Print);
        return g;
    }

    /// <summary>
    /// The range is set before the value, and the listener is added only after the value is set. As
    /// a result, the initial assignment does not call `changed`.
    /// </summary>
    static Slider GrSlider(Transform parent, string name, float min, float max, UnityAction<float> changed, float value = 0)
    {
        var s = CoreChild(parent, name, true).AddComponent<Slider>();
        s.wholeNumbers = true;
        s.minValue = min;
        s.maxValue = max;
        s.fillRect = CoreChild(s.transform, "fill", true).GetComponent<RectTransform>();
        s.handleRect = CoreChild(s.transform, "handle", true).GetComponent<RectTransform>();
        s.value = value;
        s.onValueChanged.AddListener(changed);
        return s;
    }

    static Sprite GrSprite()
    {
        // The sprite covers the whole 2 x 2 texture and has its pivot at the bottom-left corner.
        return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
    }

    // EventTrigger entries calling the tile's parameterless OnPointerDown/OnPointerUp, bound to the tile itself so
    // that Instantiate re-binds them to the clone, as the engine does with persistent listeners.
    static void GrTrigger(EventTrigger trigger, EventTriggerType type, View_MainElement tile, string method)
    {
        var entry = new EventTrigger.Entry();
        entry.eventID = type;
        // CreateDelegate closes the static method over `tile` as its first argument, leaving a
        // UnityAction<BaseEventData>. GetMethod returns null if the name does not match a
        // non-public static method of Scenes, and CreateDelegate then throws.
        entry.callback.AddListener((UnityAction<BaseEventData>)Delegate.CreateDelegate(typeof(UnityAction<BaseEventData>), tile,
            typeof(Scenes).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static)));
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// The event data is ignored; only the tile's parameterless handler is called.
    /// </summary>
    static void GrDown(View_MainElement tile, BaseEventData data) { tile.OnPointerDown(); }
    static void GrUp(View_MainElement tile, BaseEventData data) { tile.OnPointerUp(); }
}
