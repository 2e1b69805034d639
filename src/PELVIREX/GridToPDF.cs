/*
 * Turns a list of grid items into a multi-page PDF. OpenSelf copies the items and shows a preview
 * page whose visible rows and columns set how many items fit on a page, and so the page count.
 * Generate clones the preview page into one RenderCanvas per page and fills its cells with element
 * instances. Each instance's loaded event bumps that page's GridPagePrintElementsCollector, which
 * renders the canvas to a texture once every element on the page has loaded and then reports to
 * PageReady. After the last page reports, CreatePDF sorts the textures by page, writes them as
 * JPEG images into a PDF at a user-chosen path and opens it, and Clear frees the instances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX.UI;
using System;
using PELVIREX.UI.Dialogs;
using System.IO;

namespace PELVIREX
{
    public class GridToPDF : MonoBehaviourPELVIREX
    {
        public float aspectHorizontal = (float)1.414286;
        public float aspectVertical = (float)0.7070705;
        public RectTransform samplePage;
        public AspectRatioFitter aspect;
        /// <summary>
        /// Copy of the items passed to Open; Generate slices it into pages in this order.
        /// </summary>
        public List<object> initList;
        public List<GameObject> rowsGo = new List<GameObject>();
        [HideInInspector]
        public bool horizontal = true;
        public int cols = 5;
        public int rows = 5;
        public GameObject[] cells;
        public GameObject elementPrefab;
        public GameObject rendererPrefab;
        List<IGridElement> elements = new List<IGridElement>();
        List<GameObject> renderers = new List<GameObject>();
        List<GridPagePrintElementsCollector> collectors = new List<GridPagePrintElementsCollector>();
        public int pixels = 720;
        /// <summary>
        /// rows * cols, the number of items on each printed page.
        /// </summary>
        int perpage;
        int pagesNumber;

        public Image horBtnImg;
        public Image verBtnImg;
        public Color selected;
        public Color unselected;

        public Slider colsSlider;
        public Slider rowsSlider;

        public Text pagesTxt;
        public Text elementsTxt;

        public Text colsTxt;
        public Text rowsTxt;
        public Text tilteTxt;

        public Text nrTxt;
        public Transform gear;

        /// <summary>
        /// Replaced by the path picked in the save dialog; OpenPDF opens whatever path is stored
        /// here.
        /// </summary>
        string pdfPath = "cyrorixPDF.pdf";
        string pdfFolder = "CYRORIX_PDF";

        public Button openBtn;
        public Button generateBtn;

        public InputField filePathInputField;

        [HideInInspector]
        public Rect rect;
    
        /// <summary>
        /// Number of pages whose texture has arrived; Clear resets it to zero.
        /// </summary>
        private int collectorsReady = 0;
        
        private static bool _isexist = false;
        /// <summary>
        /// True once OnAppStart has run, so callers can check before using the static Open.
        /// </summary>
        public static bool isExist { get { return _isexist; } }
        
        static GridToPDF self;

        #region Init
        public override void OnAppStart()
        {
            _isexist = true;
            self = this;
        }
        #endregion


        #region Generate

        public static void Open(List<object> objectsList, string title)
        {
            self.OpenSelf(objectsList, title);
        }

        /// <summary>
        /// An empty list only shows a notice and leaves the panel closed. The open button and
        /// saved-path field stay hidden until a PDF has been written.
        /// </summary>
        private void OpenSelf(List<object> objectsList, string title)
        {
            if (objectsList.Count == 0)
            {
                Information.Create("attention".LangGet(Lang.CaseType.original), "noElements".LangGet(Lang.CaseType.original), null, Information.InfoType.Info);
                return;
            }

            openBtn.interactable = false;
            filePathInputField.gameObject.SetActive(false);

            gameObject.SetActive(true);

            initList = new List<object>(objectsList);

            tilteTxt.text = title;
            elementsTxt.text = initList.Count.ToString();

            SetCols(cols);
            SetRows(rows);

            SetHorizontal();

            CalculatePages();
        }

        public void SetRowsFromSlider()
        {
            SetRows((int)rowsSlider.value);
            CalculatePages();
        }

        /// <summary>
        /// Shows the first number row objects and hides the rest; number must not exceed
        /// rowsGo.Count.
        /// </summary>
        void SetRows(int number)
        {
            rows = number;

            for (int i = 0; i < number; i++)
            {
                rowsGo[i].SetActive(true);
            }

            for (int i = number; i < rowsGo.Count; i++)
            {
                rowsGo[i].SetActive(false);
            }

            rowsTxt.text = rows.ToString();
        }

        public void SetColsFromSlider()
        {
            SetCols((int)colsSlider.value);
            CalculatePages();
        }

        void SetCols(int number)
        {
            cols = number;

            // cells is read row by row, with an equal share per row. For example, 30 cells over 6
            // rows give 5 per row, so row 2 covers indices 10 to 14. number must not exceed that
            // share.
            int rowslength = cells.Length / rowsGo.Count;

            for (int r = 0; r < rowsGo.Count; r++)
            {
                int rowStart = r * rowslength;
                for (int i = 0; i < number; i++)
                {
                    cells[rowStart + i].SetActive(true);
                }

                for (int i = number; i < rowslength; i++)
                {
                    cells[rowStart + i].SetActive(false);
                }
            }
            colsTxt.text = cols.ToString();
        }

        public void SetVertical()
        {
            horBtnImg.color = unselected;
            verBtnImg.color = selected;
            aspect.aspectRatio = aspectVertical;
        }

        public void SetHorizontal()
        {
            horBtnImg.color = selected;
            verBtnImg.color = unselected;
            aspect.aspectRatio = aspectHorizontal;
        }

        void CalculatePages()
        {
            perpage = rows * cols;
            // The page count rounds up, e.g. 23 items at 3 by 3, 9 per page, give 3 pages.
            pagesNumber = Mathf.CeilToInt((float)initList.Count / perpage);
            pagesTxt.text = pagesNumber.ToString();
        }

        public void Generate()
        {
            // Enabling the component starts Update spinning the gear until PageReady disables it.
            enabled = true;
            gear.gameObject.SetActive(true);

            openBtn.interactable = false;
            filePathInputField.gameObject.SetActive(false);

            // The cells are turned white while the page copies below are cloned from samplePage.
            // At the end they all get back the first cell's colour.
            Color cellsOriginal = cells[0].GetComponent<Image>().color;
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i].GetComponent<Image>().color = Color.white;
            }

            float originalWidth = Screen.width;
            float originalHeight = Screen.height;

            // Render width at the screen's aspect for a height of pixels, e.g. a 1920 by 1080
            // screen and 720 pixels give 1280.
            float width = (originalWidth / originalHeight) * pixels;

            Vector2 fitSize = UICalc.MatchAspectUpTo(samplePage.rect.width, samplePage.rect.height, width, pixels);

            // Centres the fitted page inside the width by pixels area; Increment passes this rect
            // to the render.
            rect = new Rect((width - fitSize.x) / 2, (pixels - fitSize.y) / 2, fitSize.x, fitSize.y);

            // Smallest cell side in render pixels, used to choose the image size the elements
            // load.
            float minSide = Mathf.Min(fitSize.y / rows, fitSize.x / cols);

            Debug.Log("min: " + minSide);

            //PRINTED SIZE
            int[] imageSizes = { 50, 150, 400, 700, 1000 };
            int closestIndex = 0;
            int closestDifference = (int)Mathf.Abs(imageSizes[0] - minSide);

            // Picks the entry closest to minSide and keeps the earlier one on a tie. For example,
            // 230 gives differences 180, 80, 170, 470 and 770, so index 1, which is 150. The index
            // is cast to ImageSize, so that enum's order must follow this array.
            for (int i = 1; i < imageSizes.Length; i++)
            {
                int currentDifference = (int)Mathf.Abs(imageSizes[i] - minSide);

                if (currentDifference < closestDifference)
                {
                    closestIndex = i;
                    closestDifference = currentDifference;
                }
            }

            ImageUtility.ImageSize closest = (ImageUtility.ImageSize)closestIndex;

            Debug.Log("PRINTED SIZE: " + closest);

            for (int p = 0; p < pagesNumber; p++)
            {
                // Slice of initList for page p, with the last page cut short. For example, 23
                // items at 9 per page give page 2 the items 18 to 22, 5 in all.
                int from = p * perpage;
                int to = from + perpage;
                if (to > initList.Count)
                    to = initList.Count;

                GameObject renderer = GameObject.Instantiate(rendererPrefab);

                renderers.Add(renderer);
                // Each page renderer sits at its own x position, 100 units apart, starting at 100.
                renderer.transform.position = new Vector3((1 + p) * 100, 0);

                RenderCanvas rc = renderer.GetComponent<RenderCanvas>();

                // The collector expects to - from load events, one per element placed below.
                GridPagePrintElementsCollector collector = new GridPagePrintElementsCollector(rc, to - from, this, p);

                collectors.Add(collector);

                nrTxt.text = (p + 1).ToString() + "/" + pagesNumber.ToString();

                GameObject page = GameObject.Instantiate(samplePage.gameObject);
                page.transform.SetParent(rc.canvasTransform);
                page.transform.localPosition = Vector3.zero;
                page.transform.localScale = Vector3.one;
                page.GetComponent<RectTransform>().sizeDelta = fitSize;
                // We can grab Images because each 'cell' only has one, excluding page's background
                // (which only Renderer world actually has a page' background).
                // Note: if we ever add more Images per cell we'll have to adapt this line
                Image[] cellsPrint = page.GetComponentsInChildren<VerticalLayoutGroup>()[0].gameObject.GetComponentsInChildren<Image>();
                int cellIndex = 0;
                for (int n = from; n < to; n++)
                {
                    GameObject newInstance = GameObject.Instantiate(elementPrefab);
                    IGridElement gridElement = newInstance.GetComponent<IGridElement>();

                    newInstance.GetComponent<GridElement>().imageSize = closest;

                    // The listener is added before Init, so a load reported during Init is still
                    // counted.
                    newInstance.GetComponent<GridElement>().loaded.AddListener(collector.Increment);
                    newInstance.SetActive(true);
                    gridElement.Init(initList[n]);
                    newInstance.transform.SetParent(cellsPrint[cellIndex].transform, false);

                    RectTransform rt = newInstance.GetComponent<RectTransform>();
                    // Anchor max at one and zeroed offsets make the element's rect follow its
                    // anchors inside the cell rather than keep the prefab's own size.
                    rt.anchorMax = Vector2.one;
                    rt.offsetMin = Vector2.zero; // get rid of offsets
                    rt.offsetMax = Vector2.zero;

                    elements.Add(gridElement);

                    newInstance.transform.localScale = Vector3.one;

                    cellIndex++;
                }
            }

            for (int i = 0; i < cells.Length; i++)
            {
                cells[i].GetComponent<Image>().color = cellsOriginal;
            }
        }

        /// <summary>
        /// Runs only while enabled, which Generate switches on and PageReady switches off, to spin
        /// the progress gear 10 degrees per second.
        /// </summary>
        void Update()
        {
            gear.localEulerAngles = new Vector3(gear.localEulerAngles.x, gear.localEulerAngles.y, gear.localEulerAngles.z + (Time.deltaTime * 10f));
        }

        /// <summary>
        /// Each page's collector calls this once. Pages may finish in any order, which is why
        /// CreatePDF sorts by pageID.
        /// </summary>
        public void PageReady()
        {
            collectorsReady++;

            // All pages are already a texture2D, they are ready to make the pdf
            if (collectorsReady == pagesNumber)
            {
                enabled = false;
                gear.gameObject.SetActive(false);

                CreatePDF();
                Clear();
            }
        }
        #endregion


        public void Close()
        {
            gameObject.SetActive(false);
        }

        void CreatePDF()
        {
            // Any failure from building the pages to opening the file is logged and shown as a
            // warning. The open button then stays disabled, as Generate left it.
            try
            {
                // Create pdf
                sharpPDF.pdfDocument thePDF = new sharpPDF.pdfDocument("Things I Mean " + DateTime.Now.ToString(), "Me", false);

                // Sorting
                collectors.Sort(delegate (GridPagePrintElementsCollector x, GridPagePrintElementsCollector y)
                {
                    // Ascending page order, so the PDF follows the order of initList.
                    return x.pageID - y.pageID;
                });

                // Create pages
                for (int i = 0; i < collectors.Count; i++)
                {
                    // Each page is sized from its texture and holds that texture as one
                    // full-quality JPEG placed at 0, 0.
                    thePDF.addPage(collectors[i].texture.height, collectors[i].texture.width).newAddImage(collectors[i].texture.EncodeToJPG(100), collectors[i].texture.width, collectors[i].texture.height, 0, 0);
                }

                // Extensions
                Crosstales.FB.ExtensionFilter[] extensions = new Crosstales.FB.ExtensionFilter[]
                {
                    new Crosstales.FB.ExtensionFilter("PDF Files", "pdf"),
                    new Crosstales.FB.ExtensionFilter("All Files", "*")
                };

                // Choose save location
                pdfPath = PELVIREX.IO.FileBrowser.SaveSingleFile(extensions, "cyrorixPDF");

                thePDF.createPDF(pdfPath);

                // Open file
                OpenPDF();

                openBtn.interactable = true;
                filePathInputField.gameObject.SetActive(true);
                filePathInputField.text = String.Format(Lang.Get("fileSaved", Lang.CaseType.original), pdfPath);

            }
            catch (Exception e)
            {
                Debug.LogWarning(e.ToString());

                Information.Create(Lang.Get("alert_warning", Lang.CaseType.original), Lang.Get("fileCreate_failed", Lang.CaseType.original), null, Information.InfoType.Info);
            }
        }

        /// <summary>
        /// If the file is missing, it shows an error and disables the open button.
        /// </summary>
        public void OpenPDF()
        {
            if (File.Exists(pdfPath))
            {
                Application.OpenURL(pdfPath);
            }
            else
            {
                Information.Create("error".LangGet(Lang.CaseType.original), "fileLoad_failed".LangGet(Lang.CaseType.original), null, Information.InfoType.Error);
                openBtn.interactable = false;
            }
        }

        /// <summary>
        /// Must run after CreatePDF has read the textures. It clears each element, destroys the
        /// per-page renderers and textures, empties the lists and resets the ready count, so
        /// another Generate starts fresh.
        /// </summary>
        void Clear()
        {

            // Destroy instances
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].Clear();
            }

            for (int i = 0; i < renderers.Count; i++)
            {
                Destroy(renderers[i]);
            }

            for (int i = 0; i < collectors.Count; i++)
            {
                GameObject.Destroy(collectors[i].texture);
            }

            collectors.Clear();
            renderers.Clear();
            elements.Clear();
            collectorsReady = 0;
        }
    }

    /// <summary>
    /// Counts loaded elements for one page and renders that page once the count reaches the number
    /// of elements placed on it.
    /// </summary>
    public class GridPagePrintElementsCollector
    {
        int counter;
        public Texture2D texture;
        int elementsNumber;
        RenderCanvas renderCanvas;
        GridToPDF gridtopdf;
        public int pageID;

        public GridPagePrintElementsCollector(RenderCanvas renderCanvas, int elementsNumber, GridToPDF gridtopdf, int pageID)
        {
            counter = 0;
            this.elementsNumber = elementsNumber;
            this.renderCanvas = renderCanvas;
            this.gridtopdf = gridtopdf;
            this.pageID = pageID;
        }

        /// <summary>
        /// Only the call that makes counter equal elementsNumber triggers a render. The horizontal
        /// flag decides whether pixels fixes the render height or the width.
        /// </summary>
        public void Increment()
        {
            counter++;
            if (counter == elementsNumber)
            {
                if (gridtopdf.horizontal)
                {
                    renderCanvas.Render(RenderCanvas.Dimension.Height, gridtopdf.pixels, SetTexture, gridtopdf.rect);
                }
                else
                {
                    renderCanvas.Render(RenderCanvas.Dimension.Width, gridtopdf.pixels, SetTexture, gridtopdf.rect);
                }
            }
        }

        /// <summary>
        /// Callback for the render. It keeps the texture for CreatePDF and tells GridToPDF that
        /// this page is done.
        /// </summary>
        void SetTexture(Texture2D texture)
        {
            this.texture = texture;
            gridtopdf.PageReady();
        }
    }
}
