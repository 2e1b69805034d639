// Small parts, tiles, grids and their settings, PDF, the tree list (J14, J39-J45), through the scene that start/
// builds, and the rules they rest on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELVIREX;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GridTests
{
    /// <summary>
    /// One table holding the commands dom, jeść and pić for pictograms 2, 3 and 4; the tests
    /// compare the stored order against this starting order.
    /// </summary>
    const string Table = "[{\"name\":\"Obiad\",\"commands\":[{\"pictogramID\":2,\"command\":\"dom\"}," +
        "{\"pictogramID\":3,\"command\":\"jeść\"},{\"pictogramID\":4,\"command\":\"pić\"}]}]";

    static void StartWithTable()
    {
        // The table file is written into the data folder before start; the communicator and its
        // only table are then opened.
        App.Start(true, d => File.WriteAllText(Path.Combine(d, "CommunicationTables"), Table));
        App.Do("click View_Menu/mainPanel/communicator", "click View_Communicate/tables/content/TablePrefab(Clone)");
    }

    static string[] Commands()
    {
        // Reads the saved order of the first table from UserConfig, so assertions check stored
        // data rather than the screen.
        return UserConfig.GetCommunicationTables()[0].commands.Select(c => c.command).ToArray();
    }

    static void Drag(GameObject from, GameObject to)
    {
        // Sends down on the source, enter on the target and up on the source, then runs two frames
        // so the drop is handled before the caller asserts.
        PointerInput.Down(from);
        PointerInput.Enter(to);
        PointerInput.Up(from);
        App.Do("frames 2");
    }

    [Fact]
    public void J39_CommandsLongPressDragDelete()
    {
        StartWithTable();
        var com = View_Communicate.Instance;
        Assert.Contains("commands/content/PCommand(Clone)/text: jeść", App.Do("show"));
        var first = com.container.elements[0];
        // Pressing shows the delete drop area at once; holding for one second enters edit mode
        // with dom selected and its mark shown.
        PointerInput.Down(first);
        Assert.True(com.deleteDropArea.activeSelf);
        App.Do("wait 1");
        Assert.True(com.inEditMode);
        Assert.Equal("dom", com.selected.Single().command);
        Assert.True(com.container.elements[0].GetComponent<PCommand>().mark.activeSelf);
        // Dropping dom onto the third element swaps the ends, so dom, jeść, pić becomes pić, jeść,
        // dom, and the delete area hides on release.
        PointerInput.Enter(com.container.elements[2]);
        PointerInput.Up(first);
        App.Do("frames 2");
        Assert.False(com.deleteDropArea.activeSelf);
        Assert.Equal(new[] { "pić", "jeść", "dom" }, Commands());

        // #1 picks the second clone, jeść; dragging it onto the delete area prints nothing and
        // removes it, leaving pić and dom.
        Assert.Equal("", App.Do("drag PCommand(Clone)#1 deleteDropArea"));
        Assert.Equal(new[] { "pić", "dom" }, Commands());
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void TileSwap_OnlyOnACommandOfTheSameShift()
    {
        StartWithTable();
        var com = View_Communicate.Instance;
        // The main view is switched on so its sentence bar can hold a pictogram to drop onto.
        View_Main.Instance.gameObject.SetActive(true);
        View_Main.Instance.sentenceBar.AddToBar(Data.pictograms[2]);
        // A drop onto the sentence bar, a drop of an element onto itself and ReplaceElements with
        // a null first argument must all leave the order alone; only the drag between two commands
        // swaps dom and jeść.
        Drag(com.container.elements[0], View_Main.Instance.sentenceBar.content[0]);
        Drag(com.container.elements[0], com.container.elements[0]);
        com.ReplaceElements(null, com.container.elements[1].GetComponent<PCommand>());
        Assert.Equal(new[] { "dom", "jeść", "pić" }, Commands());
        Drag(com.container.elements[0], com.container.elements[1]);
        Assert.Equal(new[] { "jeść", "dom", "pić" }, Commands());
    }

    [Fact]
    public void J40_MainTilesAndEnlargedPictogram()
    {
        App.Start(true);
        var book = Data.AddView("Książka");
        // Reference 1 has reference 2 as its child, and reference 3 is hidden.
        book.references[1] = new PictogramReference { id = 1, pictogramID = 0, Children = new List<int> { 2 } };
        book.references[2] = new PictogramReference { id = 2, pictogramID = 2 };
        book.references[3] = new PictogramReference { id = 3, pictogramID = 3, visible = false };
        Data.SetView(book.ID);
        App.Do("click View_Menu/mainPanel/sentenceMaker");
        var main = View_Main.Instance;
        // Two tiles show at the top: the first, which has a child, has its Shadow on, and the
        // second keeps its image hidden until edit mode shows its invisible marker.
        Assert.Equal(2, main.container.elements.Count);
        Assert.True(main.container.elements[0].GetComponent<Shadow>().enabled);
        Assert.False(main.container.elements[1].GetComponent<GridElement>().image.gameObject.activeSelf);
        App.Do("click View_Main/editBtn");
        Assert.True(main.container.elements[1].GetComponent<View_MainElement>().invisible_image.gameObject.activeSelf);
        App.Do("click View_Main/editBtn");

        // Holding the first tile for a second opens the enlarged view and speaks the pictogram
        // name; its add button then puts that pictogram on the sentence bar.
        App.Do("hold View_MainElement(Clone)#0 1");
        Assert.Equal(Data.pictograms[0].GetName(), TextToSpeech.LastSpoken);
        App.Do("click View_OneElement/addBtn");
        Assert.Equal(Data.pictograms[0], main.sentenceBar.content.Single().GetComponent<GridElement>().pictogram);
        // Clicking the tile that has a child opens it, so the grid then holds one tile.
        App.Do("click View_Main/grid/content/View_MainElement(Clone)");
        Assert.Single(main.container.elements);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J41_NewPictograms()
    {
        var png = new Texture2D(4, 4).EncodeToPNG();
        // The device folder gets gallery.png and camera.png, which the gallery and camera ways
        // below read.
        App.Start(false, d =>
        {
            App.Registered(d);
            Directory.CreateDirectory(Path.Combine(d, "device"));
            File.WriteAllBytes(Path.Combine(d, "device", "gallery.png"), png);
            File.WriteAllBytes(Path.Combine(d, "device", "camera.png"), png);
        });
        App.Do("click View_Menu/mainPanel/sentenceMaker");
        var before = Data.pictograms.Keys.ToList();
        // Duplicates the first pickable pictogram, with the last click answering the yes/no
        // question; the same run is reused later to fill the limit.
        string[] duplicate = { "click View_Main/newPictogramBtn", "click View_NewPictogramType/duplicate",
            "click View_PickElements/grid/content/PickElement(Clone)", "click PopUpYesNo/no" };
        App.Do(duplicate);
        // The only new key is the copy: answering no gives it pictogram 0's name and no children.
        var plain = Data.pictograms.Values.Single(p => !before.Contains(p.id));
        Assert.Equal(Data.pictograms[0].GetName(), plain.GetName());
        Assert.Empty(plain.Children);
        App.Do("click View_Main/newPictogramBtn", "click View_NewPictogramType/duplicate",
            "click View_PickElements/grid/content/PickElement(Clone)", "click PopUpYesNo/yes");
        // Answering yes copies children too, checked on the last child of pictogram 0.
        Assert.Equal(6, Data.pictograms[0].Children.Select(c => Data.pictograms[c]).Last().Children.Count);

        // Each way makes a pictogram named after itself, whose image comes from the matching
        // device file.
        foreach (var way in new[] { "fromGallery", "fromCamera" })
        {
            App.Do("click View_Main/newPictogramBtn", "click View_NewPictogramType/" + way, "type PopUpText/input " + way, "click PopUpText/ok");
            Assert.NotNull(Data.pictograms.Values.Single(p => p.name == way).image);
        }
        // A hand-made pictogram opens the editor with the typed name already filled in.
        App.Do("click View_Main/newPictogramBtn", "click View_NewPictogramType/myPictogram", "type PopUpText/input moje", "click PopUpText/ok");
        Assert.Contains("View_EditElement/nameField [moje]", App.Do("show"));
        App.Do("click View_EditElement/closeBtn");

        // The second start passes true; after customPictogramsLimit duplicates, adding from the
        // gallery shows the limit message and adds no pictogram.
        App.Start(true);
        App.Do("click View_Menu/mainPanel/sentenceMaker");
        for (int i = 0; i < CyrorixDemo.Instance.customPictogramsLimit; i++)
            App.Do(duplicate);
        var count = Data.pictograms.Count;
        App.Do("click View_Main/newPictogramBtn", "click View_NewPictogramType/fromGallery");
        Assert.Contains("Liczba własnych piktogramów jest ograniczona w tej wersji.", App.Do("show"));
        Assert.Equal(count, Data.pictograms.Count);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J41_NewPictogramFromPC()
    {
        App.Start(false, d =>
        {
            App.Registered(d);
            Directory.CreateDirectory(Path.Combine(d, "device"));
            File.WriteAllBytes(Path.Combine(d, "picture.png"), new Texture2D(4, 4).EncodeToPNG());
            // open_path.txt names the file that the PC picker returns.
            File.WriteAllText(Path.Combine(d, "device", "open_path.txt"), Path.Combine(d, "picture.png"));
        });
        App.Do("click View_Menu/mainPanel/sentenceMaker", "click View_Main/newPictogramBtn", "click View_NewPictogramType/fromPC", "type PopUpText/input dysk", "click PopUpText/ok");
        Assert.NotNull(Data.pictograms.Values.Single(p => p.name == "dysk").image);
        // With the path file deleted, the picker returns nothing and no pictogram is added for the
        // typed name.
        File.Delete(Path.Combine(Application.persistentDataPath, "device", "open_path.txt"));
        var count = Data.pictograms.Count;
        App.Do("click View_Main/newPictogramBtn", "click View_NewPictogramType/fromPC", "type PopUpText/input brak", "click PopUpText/ok");
        Assert.Equal(count, Data.pictograms.Count);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J42_GridSettings()
    {
        App.Start(true);
        App.Do("click View_Menu/mainPanel/sentenceMaker", "click View_Main/grid/settingsBtn");
        // Sets 6 columns and 2 rows, steps the spacing switch and opens scroll and sorting;
        // alphabetical is then chosen from the list.
        App.Do("type colsSlider 6", "type rowsSlider 2", "click GridContainerSettings/spacingSwitch/next", "click GridContainerSettings/scroll", "click GridContainerSettings/sorting");
        Resources.FindObjectsOfTypeAll<ListVerticalTextElement>().Single(e => "alphabetical".Equals(e.data)).button.Press();
        App.Do("click GridContainerSettings/accept");
        // The config is saved as strings under GridsConfig/main: 6, 2, style 3, spacing 1 and
        // alphabetical.
        var saved = new JSONObject(File.ReadAllText(Path.Combine(Application.persistentDataPath, "GridsConfig", "main")));
        Assert.Equal("6 2 3 1 alphabetical", string.Join(" ", new[] { "colsNumber", "rowsNumber", "style", "spacing", "sorting" }.Select(k => saved[k].str)));
        var grid = View_Main.Instance.container;
        Assert.Equal(6, grid.content.GetComponent<GridLayoutGroup>().constraintCount);
        var names = grid.elements.Select(e => e.GetComponent<GridElement>().pictogram.GetName()).ToList();
        // The tile names must equal a sorted copy of themselves.
        Assert.Equal(names.OrderBy(n => n).ToList(), names);

        App.Do("click View_Main/grid/settingsBtn");
        Assert.Contains("GridContainerSettings/rowsValueTxt: 2", App.Do("show"));
        // Connect keeps the sliders in step: from 5 by 2, setting 8 columns brings the rows to 3,
        // and setting the rows back to 2 returns the columns to 5.
        App.Do("type colsSlider 5", "type rowsSlider 2", "click GridContainerSettings/connect", "type colsSlider 8");
        Assert.Equal(3, GridContainerSettings.self.rowsSlider.value);
        App.Do("type rowsSlider 2");
        Assert.Contains("GridContainerSettings/rowsValueTxt: 2", App.Do("show"));
        Assert.Equal(5, GridContainerSettings.self.colsSlider.value);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void GridSettings_ReadBack()
    {
        App.Start(true, d =>
        {
            Directory.CreateDirectory(Path.Combine(d, "GridsConfig"));
            // Every value is stored as a string and must be read back as a number.
            File.WriteAllText(Path.Combine(d, "GridsConfig", "main"), "{\"colsNumber\":\"2\",\"rowsNumber\":\"2\",\"style\":\"4\",\"sorting\":\"none\",\"spacing\":\"2\"}");
        });
        App.Do("click View_Menu/mainPanel/sentenceMaker");
        var grid = View_Main.Instance.container;
        Assert.Equal(new[] { 2, 2, 4, 2 }, new[] { grid.cols, grid.rows, grid.style, (int)grid.spacing });
        // Four tiles fill a 2 by 2 page and the second of two pages holds one, so there are five
        // tiles in all.
        Assert.Equal(4, grid.elements.Count);
        Assert.Contains("View_Main/grid/pages/page: 1/2", App.Do("show"));
        App.Do("click View_Main/grid/pages/next");
        Assert.Single(grid.elements);
        App.Do("click View_Main/grid/settingsBtn");
        Assert.Equal(2, GridContainerSettings.self.colsSlider.value);
    }

    static int Pages(string path)
    {
        // Opens the file with PdfSharp in import mode only to count its pages.
        return PdfSharp.Pdf.IO.PdfReader.Open(path, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount;
    }

    static string StartWithSavePath()
    {
        // The device folder is made at start; save_path.txt, written after start, tells the save
        // dialog to write print.pdf.
        App.Start(true, d => Directory.CreateDirectory(Path.Combine(d, "device")));
        var pdf = Path.Combine(Application.persistentDataPath, "print.pdf");
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "device", "save_path.txt"), pdf);
        return pdf;
    }

    [Fact]
    public void J43_PrintToPdf()
    {
        var pdf = StartWithSavePath();
        App.Do("click View_Menu/mainPanel/sentenceMaker", "click View_Main/grid/printBtn");
        // Five tiles reach the PDF dialog; one column shows as 1, and five columns put them all on
        // one page.
        Assert.Contains("GridToPDF/elementsTxt: 5", App.Do("show"));
        Assert.Contains("GridToPDF/colsTxt: 1", App.Do("type GridToPDF/colsSlider 1", "show"));
        App.Do("type GridToPDF/colsSlider 5", "click GridToPDF/generateBtn", "frames 10");
        Assert.Equal(1, Pages(pdf));
        // The path field then reports where the file was saved.
        Assert.Contains("filePathInputField [Plik został zapisany: " + pdf + "]", App.Do("show"));

        Directory.SetCurrentDirectory(System.AppContext.BaseDirectory); // the start's output folder holds PIMG_2.png
        var simplePdf = Path.Combine(Application.persistentDataPath, "PDF", "SimplePDF.pdf");
        // The test page writes SimplePDF.pdf under the PDF folder, and the open button reports
        // that path.
        Assert.Contains("SimplePDF/t: open: " + simplePdf, App.Do("click GridToPDF/testPageBtn", "click SimplePDF/openBtn", "show"));
        Assert.Equal(1, Pages(simplePdf));
        // Closing removes the SimplePDF panel from the dump.
        Assert.DoesNotContain("SimplePDF/", App.Do("click SimplePDF/close", "show"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void Pdf_OnePagePerGridPage()
    {
        var pdf = StartWithSavePath();
        // An empty list shows the no-elements text.
        GridToPDF.Open(new List<object>(), "pusty");
        Assert.Contains("noElements".LangGet(), App.Do("show"));
        // Every pictogram is listed twice.
        var list = Data.pictograms.Values.Concat(Data.pictograms.Values).Cast<object>().ToList();
        GridToPDF.Open(list, "dwanaście");
        var p = Object.FindObjectOfType<GridToPDF>();
        // Each entry is columns, rows and expected pages: four per page spreads this list over
        // three pages, twenty-five per page fits it on one, and the pages text and the file must
        // agree.
        foreach (var layout in new[] { new[] { 2, 2, 3 }, new[] { 5, 5, 1 } })
        {
            p.colsSlider.value = layout[0];
            p.rowsSlider.value = layout[1];
            Assert.Contains("GridToPDF/pagesTxt: " + layout[2], App.Do("show"));
            App.Do("click GridToPDF/generateBtn", "frames 10");
            Assert.Equal(layout[2], Pages(pdf));
        }
    }

    [Fact]
    public void J44_TreeList()
    {
        App.Start(true);
        object clicked = null;
        var tree = HierarchyContainer.Create();
        // The tree is A, holding A1 (which holds X) and A2, then B; only A and B show at first.
        tree.Init(new JSONObject("{\"children\":[{\"name\":\"A\",\"children\":[{\"name\":\"A1\",\"children\":[{\"name\":\"X\"}]},{\"name\":\"A2\"}]},{\"name\":\"B\"}]}"), true, o => clicked = o);
        App.Do("frames 2");
        Assert.Equal(2, Rows(tree));
        // Opening A shows A, A1, A2, B; opening A1 adds X; closing A goes back to two rows.
        foreach (var i in new[] { 0, 1, 0 })
        {
            tree.content.GetChild(i).GetComponent<HierarchyContainerRow>().Action();
            App.Do("frames 2");
        }
        Assert.Equal(2, Rows(tree));
        // Opening A again finds A1 still open, so the order is A, A1, X, A2, B.
        tree.content.GetChild(0).GetComponent<HierarchyContainerRow>().Action();
        App.Do("frames 2");
        Assert.Equal(new[] { "A", "A1", "X", "A2", "B" }, tree.content.GetComponentsInChildren<HierarchyContainerRow>().Select(r => r.title.text));
        // Pressing the text button on the third row, X, hands the callback an element whose
        // initObject is X's JSON node.
        tree.content.GetChild(2).GetComponentsInChildren<Button>().Single(b => b.name.StartsWith("TextPanel")).Press();
        Assert.Equal("X", ((JSONObject)((HierarchyContainerElement)clicked).initObject)["name"].str);

        var custom = HierarchyContainer.Create();
        // Same check with CustomHI items: opening the parent and pressing the child gives the
        // child to the callback.
        custom.Init(new List<object> { new CustomHI("dane", null, new List<object> { new CustomHI("x", null, null, "dziecko") }, "rodzic") }, o => clicked = o);
        App.Do("frames 2");
        custom.content.GetChild(0).GetComponent<HierarchyContainerRow>().Action();
        App.Do("frames 2");
        custom.content.GetChild(1).GetComponentsInChildren<Button>().Single(b => b.name.StartsWith("TextPanel")).Press();
        Assert.Equal("dziecko", ((CustomHI)((HierarchyContainerElement)clicked).initObject).name);
        Assert.Empty(Debug.exceptions);
    }

    static int Rows(HierarchyContainer tree)
    {
        // GetComponentsInChildren counts nested rows as well as those directly under content.
        return tree.content.GetComponentsInChildren<HierarchyContainerRow>().Length;
    }

    [Fact]
    public void J45_TablePickerTilesAndEditMenu()
    {
        StartWithTable();
        App.Do("click View_Communicate/tablesBtn");
        Assert.Contains("View_Communicate/tables/content/TablePrefab(Clone)/text: Obiad", App.Do("show"));
        List<int> picked = null;
        Texture2D rendered = null;
        // Opens the picker on all pictograms in one category, with callbacks for the picked ids
        // and, on accept, a rendered texture.
        View_PickElements.Instance.Enable(new List<PickerCategory> { new PickerCategory(Data.pictograms.Values.ToList(), "P", Color.white) }, null, o => picked = (List<int>)o, true, false, false, "Zdanie", true, true, true, 2);
        View_PickElements.Instance.ReturnTextureOnAccept(t => rendered = t);
        // Pressing elements 1 to 3 yields ids 2 and 3 and a texture 200 high.
        foreach (var i in new[] { 1, 2, 3 })
            View_PickElements.Instance.container.elements[i].GetComponent<Button>().Press();
        App.Do("click View_PickElements/acceptBtn", "frames 2");
        Assert.Equal(new[] { 2, 3 }, picked);
        Assert.Equal(200, rendered.height);
        // The edit menu can be inactive, so it is found through FindObjectsOfTypeAll.
        var menu = Resources.FindObjectsOfTypeAll<PictogramEditMenu>()[0];
        menu.Set(true);
        menu.SetText("Edycja");
        Assert.Contains("PictogramEditMenu/title: Edycja", App.Do("show"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void J14_SmallParts()
    {
        App.Start(true);
        var bar = View_Main.Instance.sentenceBar;
        App.Do("click View_Menu/mainPanel/sentenceMaker");
        bar.AddToBar(Data.pictograms[2]);
        bar.AddToBar(Data.pictograms[3]);
        var first = bar.content[0];
        // Dragging the first bar item onto the second moves it to index 1 in both the list and the
        // hierarchy.
        Drag(first, bar.content[1]);
        Assert.Equal(first, bar.content[1]);
        Assert.Equal(1, first.transform.GetSiblingIndex());

        var panel = Resources.FindObjectsOfTypeAll<Animator>().First(a => a.name == "cascadePanel");
        panel.gameObject.SetActive(true);
        var list = panel.GetComponentInChildren<ContainerCascade>();
        new GameObject("item").transform.SetParent(list.transform);
        // Entering the hidden state clears the cascade list; one frame lets the destroy take
        // effect.
        new HiddenState().OnStateEnter(panel, new AnimatorStateInfo(), 0);
        App.Do("frames 1");
        Assert.Equal(0, list.transform.childCount);

        PercentageLoader.Instance.Enable();
        // 3 of 8 is 0.375, shown as 37%.
        PercentageLoader.Instance.Actualize("Pobieranie", 3, 8);
        Assert.Contains("PercentageLoader/percentage: 37%", App.Do("show"));

        var module = Object.FindObjectOfType<ModuleSwitch>();
        App.Do("click moduleSwitch");
        // The click destroys the module; Unity's == reports a destroyed object as null.
        Assert.True(module == null);
    }
}
