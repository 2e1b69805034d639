/*
 * A grid of tiles built from a provider of objects, one element prefab an object and cols x rows a
 * page. Its layout (columns, rows, style, sorting, spacing) is kept per grid name in
 * persistentDataPath/GridsConfig/<name>, which GridContainerSettings edits and writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class GridContainer : MonoBehaviour
    {
        public enum SpacingSize { small, medium, big }

        public GameObject elementPrefab;
        public RectTransform content;
        public ScrollRect scroll;
        public GameObject scrollbar;
        public GameObject pagesPanel;
        public Text pageTxt;
        public int level;
        public bool paginStyleNoEditable;
        public int maxCols = 10;
        public int maxRows = 8;
        public int cols;
        public int rows;
        public int style = 4;
        public SpacingSize spacing;
        public string sorting = "none";
        public int page;
        public int pagesNumber;
        /// <summary>
        /// Keyed by the sorting parameter; a missing key or a null comparison leaves the objects in
        /// the provider's order.
        /// </summary>
        public Dictionary<string, Comparison<object>> SortingFunctions = new Dictionary<string, Comparison<object>>();
        public List<GameObject> elements = new List<GameObject>();
        public List<object> objects = new List<object>();
        /// <summary>
        /// String values that Refresh parses when applySettings is true; Init fills defaults, then
        /// the stored file overrides them key by key.
        /// </summary>
        public Dictionary<string, string> parameters;

        string key;
        Func<int, List<object>> provider;
        int id;
        ObjectMethod onClick;
        GridElement protectedElement;

        /// <summary>
        /// Indexed by SpacingSize: small 5, medium 15, big 30 units between cells.
        /// </summary>
        static readonly float[] spacings = { 5, 15, 30 };

        /// <summary>
        /// Columns, rows and spacing come from the arguments, but style and sorting come from the
        /// fields' current values, so they must be set before Init.
        /// </summary>
        public void Init(string gridName, Func<int, List<object>> initsProvider, int startID, int cols, int rows, SpacingSize spacing, ObjectMethod onClick)
        {
            key = gridName;
            provider = initsProvider;
            id = startID;
            this.onClick = onClick;
            parameters = new Dictionary<string, string>();
            parameters["colsNumber"] = cols.ToString();
            parameters["rowsNumber"] = rows.ToString();
            parameters["style"] = style.ToString();
            parameters["sorting"] = sorting;
            parameters["spacing"] = ((int)spacing).ToString();
            string path = Path.Combine(Path.Combine(Application.persistentDataPath, "GridsConfig"), gridName);
            if (File.Exists(path))
            {
                JSONObject json = new JSONObject(File.ReadAllText(path));
                // Each stored key replaces or adds a parameter; keys outside the five are kept but
                // not read.
                for (int i = 0; i < json.keys.Count; i++)
                    parameters[json.keys[i]] = json.list[i].str;
            }
            if (scroll != null && GCScrollHelper.self != null)
                GCScrollHelper.self.verticalsScrolls[gridName] = new GCScrollHelper.Level(scroll, level);
            // This opens the first page, scrolls to the top and applies the parameters; int.Parse
            // throws if a stored value is not an integer.
            Refresh(1, true, true);
        }

        void OnDestroy()
        {
            // Removes this grid's scroll registration; key is null if Init never ran.
            if (key != null && GCScrollHelper.self != null)
                GCScrollHelper.self.verticalsScrolls.Remove(key);
        }

        /// <summary>The rows that keep tiles between half and twice as tall as wide for this column count.</summary>
        public Vector2int GetRowsForColsMinMax(int cols)
        {
            // Tile height over width is (H/rows)/(W/cols), that is ideal/rows, so rows between
            // ideal/2 and ideal*2 keep that ratio in [0.5, 2]. With a view 800 wide and 600 high,
            // 4 columns give ideal 3 and a range of 2 to 6.
            float ideal = cols * Aspect();
            Vector2int r = new Vector2int();
            r.x = Mathf.Clamp(Mathf.CeilToInt(ideal / 2f), 1, maxRows);
            // If the ideal range lies above maxRows, the maximum is clamped up to the minimum, so
            // y never falls below x.
            r.y = Mathf.Clamp(Mathf.FloorToInt(ideal * 2f), r.x, maxRows);
            return r;
        }

        public Vector2int GetColsForRowsMinMax(int rows)
        {
            // The same rule solved for columns: 3 rows in an 800x600 view give ideal 4, so columns
            // range from 2 to 8.
            float ideal = rows / Aspect();
            Vector2int r = new Vector2int();
            r.x = Mathf.Clamp(Mathf.CeilToInt(ideal / 2f), 1, maxCols);
            r.y = Mathf.Clamp(Mathf.FloorToInt(ideal * 2f), r.x, maxCols);
            return r;
        }

        float Aspect()
        {
            Rect r = View().rect;
            // A width of zero or less, as before layout, gives 1 and avoids dividing by zero.
            return r.width > 0 ? r.height / r.width : 1f;
        }

        RectTransform View()
        {
            return scroll != null && scroll.viewport != null ? scroll.viewport : GetComponent<RectTransform>();
        }

        /// <summary>Builds the tiles again from the provider: page (1-based, 0 keeps the current one), toTop scrolls
        /// back up, applySettings reads the parameters (cols, rows, style, sorting, spacing), unprotect drops the
        /// tile kept for a drag.</summary>
        public void Refresh(int page = 0, bool toTop = false, bool applySettings = false, bool unprotect = false)
        {
            if (provider == null)
                return;
            if (applySettings)
            {
                cols = int.Parse(parameters["colsNumber"]);
                rows = int.Parse(parameters["rowsNumber"]);
                style = int.Parse(parameters["style"]);
                sorting = parameters["sorting"];
                spacing = (SpacingSize)int.Parse(parameters["spacing"]);
            }
            // The provider's list is copied, so sorting does not reorder the provider's own list;
            // id is the startID given to Init.
            objects = new List<object>(provider(id));
            Comparison<object> compare;
            if (SortingFunctions.TryGetValue(sorting, out compare) && compare != null)
                objects.Sort(compare);

            // At least 1, so an empty layout cannot divide by zero.
            int perPage = Mathf.Max(1, cols * rows);
            // 25 objects at 4x3 give ceil(25/12) = 3 pages; no objects still give 1 page.
            pagesNumber = Mathf.Max(1, Mathf.CeilToInt(objects.Count / (float)perPage));
            // The argument is 1-based and the field 0-based; the clamp turns a request for page 5
            // of 3 into index 2.
            if (page > 0)
                this.page = page - 1;
            this.page = Mathf.Clamp(this.page, 0, pagesNumber - 1);
            if (toTop && scroll != null)
                scroll.verticalNormalizedPosition = 1f;

            // The dragged tile survives refreshes while a drag is in progress, unless unprotect is
            // set.
            if (protectedElement != null && (unprotect || !MovableController.Dragging))
            {
                protectedElement.Clear();
                Destroy(protectedElement.gameObject);
                protectedElement = null;
            }
            foreach (GameObject go in elements)
            {
                // The protected tile is not destroyed here; elements.Clear below drops it from the
                // list, and protectedElement alone keeps it until a later refresh destroys it.
                if (protectedElement != null && go == protectedElement.gameObject)
                    continue;
                IGridElement ge = go.GetComponent<IGridElement>();
                // Tiles without IGridElement are expected to carry GridElement instead.
                if (ge != null) ge.Clear();
                else go.GetComponent<GridElement>().Clear();
                Destroy(go);
            }
            elements.Clear();

            // Style 4 shows one page at a time with the page panel; style 5 shows the scrollbar;
            // any other style lays out every object without either.
            bool paged = style == 4;
            if (pagesPanel != null) pagesPanel.SetActive(paged && pagesNumber > 1);
            if (scrollbar != null) scrollbar.SetActive(style == 5);
            if (pageTxt != null) pageTxt.text = (this.page + 1) + "/" + pagesNumber;

            float s = spacings[(int)spacing];
            Rect view = View().rect;
            // Cells fill the view exactly for one page: 800x600 with 4x3 cells and medium spacing
            // 15 gives (800-45)/4 = 188.75 by (600-30)/3 = 190.
            Vector2 cell = new Vector2((view.width - s * (cols - 1)) / cols, (view.height - s * (rows - 1)) / rows);
            GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
            grid.constraintCount = cols;
            grid.spacing = new Vector2(s, s);
            grid.cellSize = cell;

            int from = paged ? this.page * perPage : 0;
            int to = paged ? Mathf.Min(objects.Count, from + perPage) : objects.Count;
            // The height covers the rows this page needs: 10 objects in 4 columns give 3 rows of
            // cell.y + s.
            content.sizeDelta = new Vector2(content.sizeDelta.x, Mathf.CeilToInt((to - from) / (float)cols) * (cell.y + s));
            for (int i = from; i < to; i++)
            {
                GameObject go = Instantiate(elementPrefab, content, false);
                // The prefab may be an inactive template, so each copy is switched on.
                go.SetActive(true);
                elements.Add(go);
                IGridElement ge = go.GetComponent<IGridElement>();
                if (ge != null) ge.Init(objects[i], this, onClick);
                else go.GetComponent<View_MainElement>().Init(objects[i], this, onClick);
            }
        }

        public void NextPage()
        {
            // page is 0-based, so adding 2 requests the next 1-based page; on the last page the
            // clamp keeps it.
            Refresh(page + 2);
        }

        public void PreviousPage()
        {
            // A 0-based page p is 1-based page p+1, so passing p opens the one before; on the
            // first page Max keeps page 1.
            Refresh(Mathf.Max(1, page));
        }

        /// <summary>Keeps the dragged tile out of the next refreshes (in the container, off the grid) until the drag ends.</summary>
        public void ProtectElement(GridElement element)
        {
            protectedElement = element;
            // True keeps the world position, so the tile stays under the pointer and leaves the
            // layout group of content.
            element.transform.SetParent(transform, true);
        }

        public void OpenSettings()
        {
            // The settings editor receives this same dictionary, not a copy.
            GridContainerSettings.Open(this, key, parameters);
        }

        public void Print()
        {
            // Prints every object in the current sorted order, not only the shown page, titled
            // with the translated grid name.
            GridToPDF.Open(objects, Lang.Get(key));
        }
    }
}
