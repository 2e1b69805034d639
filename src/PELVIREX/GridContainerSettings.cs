/*
 * Edits one grid's layout settings, held as a string dictionary: column and row counts, spacing,
 * display style and sorting key. Open loads those strings into sliders, a spacing switch and style
 * highlights on the single instance kept in self. The slider events keep rows within the range the
 * GridContainer allows for the chosen columns. Accept writes the values back into the same
 * dictionary, stores it as JSON under the persistent data path and refreshes the container. self
 * must be set by OnAppStart before Open or Close is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELVIREX.UI;
using UnityEngine.UI;
using UnityEngine;

namespace PELVIREX
{
    public class GridContainerSettings : MonoBehaviourPELVIREX
    {
        public Text gridNameTxt;

        public Slider colsSlider;
        public Slider rowsSlider;
        public VariantsSwitch_View spacingSwitch;

        public Text colsValueTxt;
        public Text rowsValueTxt;
        public Text spacingValueTxt;

        public Image pagesStyleImg;
        public Image scrollbarStyleImg;
        public Image scrollStyleImg;
        public Image connectedImg;

        public Sprite connectedSprite;
        public Sprite disconnectedSprite;

        /// <summary>
        /// When true, changing one slider moves the other so that cols / rows stays near
        /// proportion.
        /// </summary>
        public bool connected;

        /// <summary>
        /// Ratio of columns to rows, e.g. 6 columns and 3 rows give 2. It is set in Open and again
        /// whenever linking is switched on.
        /// </summary>
        float proportion;

        /// <summary>
        /// Last style code passed to ChooseStyle; Accept saves it.
        /// </summary>
        int style;

        public Color selected;
        public Color unselected;

        public GameObject pageStylePanel;
        public GameObject pageStyleBlocked;

        public GameObject sortingPanel;
        public Text currentSortingTxt;

        /// <summary>
        /// Sorting key chosen in the list, or "none" when the container has at most one sorting
        /// function; Accept saves it.
        /// </summary>
        string currentSortingKey;

        Dictionary<string, string> parameters;
        string gridName;
        string savePath;

        GridContainer container;

        /// <summary>
        /// Single shared instance; the static Open relies on OnAppStart having set it.
        /// </summary>
        public static GridContainerSettings self;

        #region Init
        public override void OnAppStart()
        {
            self = this;
        }
        #endregion


        #region Open

        /// <summary>
        /// Requires the keys colsNumber, rowsNumber, spacing and style, and also sorting when the
        /// container has more than one sorting function. int.Parse throws on missing or non-numeric
        /// values. The dictionary is kept by reference, so Accept changes the caller's copy.
        /// </summary>
        public static void Open(GridContainer container, string gridName, Dictionary<string, string> parameters)
        {
            self.container = container;
            self.gameObject.SetActive(true);

            self.parameters = parameters;
            self.gridName = gridName;
            // Each grid gets its own file, named after gridName, inside the GridsConfig folder.
            self.savePath = Path.Combine(Path.Combine(Application.persistentDataPath, "GridsConfig"), gridName);

            // The proportion is taken from the stored counts before the sliders move, so later
            // slider events use the saved ratio.
            self.proportion = float.Parse(parameters["colsNumber"]) / float.Parse(parameters["rowsNumber"]);
            // Columns are set first because PrepareRowsForCols reads colsSlider.value to fetch the
            // allowed row range. Rows are assigned only after that range is in place, since a
            // Unity slider clamps its value to its current min and max.
            self.colsSlider.value = int.Parse(parameters["colsNumber"]);
            self.PrepareRowsForCols();
            self.rowsSlider.value = int.Parse(parameters["rowsNumber"]);

            int spacing = int.Parse(parameters["spacing"]);

            // A stored spacing number that matches no SpacingSize member falls back to small.
            if (!Enum.IsDefined(typeof(GridContainer.SpacingSize), spacing))
            {
                self.spacingSwitch.SetByValue(GridContainer.SpacingSize.small.ToString());
            }
            else
            {
                self.spacingSwitch.SetByValue(((GridContainer.SpacingSize)spacing).ToString());
            }

            self.colsValueTxt.text = parameters["colsNumber"];
            self.rowsValueTxt.text = parameters["rowsNumber"];

            self.ChooseStyle(int.Parse(parameters["style"]));

            // Exactly one of the two is shown: the style panel when the container allows its
            // pagination style to change, the blocked cover otherwise.
            self.pageStylePanel.SetActive(!container.paginStyleNoEditable);
            self.pageStyleBlocked.SetActive(container.paginStyleNoEditable);

            self.InitSortingPanel();
            self.SetName();

        }

        /// <summary>
        /// With one or no sorting functions there is nothing to pick, so the panel is hidden and
        /// the key becomes none.
        /// </summary>
        void InitSortingPanel()
        {
            if (container.SortingFunctions.Count > 1)
            {
                sortingPanel.SetActive(true);
                currentSortingTxt.text = parameters["sorting"].LangGet(Lang.CaseType.original);
                currentSortingKey = parameters["sorting"];
            }
            else
            {
                sortingPanel.SetActive(false);
                currentSortingKey = "none";
            }
        }

        #endregion


        #region Functions

        void SetName()
        {
            gridNameTxt.text = gridName.LangGet(Lang.CaseType.original);
        }

        /// <summary>
        /// Builds one list row per sorting function, passing its key as the row's data, and
        /// highlights the row for the current key before opening the list. The pick comes back
        /// through ChangeSortingOrderDone.
        /// </summary>
        public void ChangeSortingOrder()
        {
            List<object> sortBtns = new List<object>();
            foreach (var sorting in container.SortingFunctions)
            {
                var go = GameObject.Instantiate(StaticElements.Instance.listVerticalPrefab);
                go.GetComponent<ListVerticalTextElement>().Initialize(sorting.Key.LangGet(Lang.CaseType.original), null, new ObjectMethod(ChangeSortingOrderDone), sorting.Key);

                if (sorting.Key == currentSortingKey)
                {
                    go.GetComponent<Image>().color = ColorsController.Instance.picotgramColor;
                }

                sortBtns.Add(go);
            }

            ListController.Create("sorting".LangGet(Lang.CaseType.original), sortBtns);
        }

        void ChangeSortingOrderDone(object element)
        {
            // Reads back the key stored as row data, shows its translated label and clears the
            // list.
            currentSortingKey = (string)((ListVerticalTextElement)element).data;
            currentSortingTxt.text = currentSortingKey.LangGet(Lang.CaseType.original);
            ((ListVerticalTextElement)element).listController.Clear();
        }

        /// <summary>
        /// Toggles linking. Turning it on takes the ratio from the sliders as they are now, so the
        /// current shape is kept rather than the one loaded in Open.
        /// </summary>
        public void ConnectOrNot()
        {
            connected = !connected;

            if (connected)
            {
                connectedImg.sprite = connectedSprite;
                proportion = colsSlider.value / rowsSlider.value;
            }
            else
            {
                connectedImg.sprite = disconnectedSprite;
            }
        }

        /// <summary>
        /// Codes 3, 4 and 5 highlight the scroll, pages and scrollbar images respectively. Any
        /// other code leaves the highlights as they were but is still stored.
        /// </summary>
        public void ChooseStyle(int style)
        {
            switch (style)
            {
                case 3:

                    pagesStyleImg.color = unselected;
                    scrollbarStyleImg.color = unselected;
                    scrollStyleImg.color = selected;

                    break;

                case 4:

                    pagesStyleImg.color = selected;
                    scrollbarStyleImg.color = unselected;
                    scrollStyleImg.color = unselected;

                    break;

                case 5:

                    pagesStyleImg.color = unselected;
                    scrollbarStyleImg.color = selected;
                    scrollStyleImg.color = unselected;

                    break;
            }

            this.style = style;
        }

        void PrepareRowsForCols()
        {
            // Asks the container which row counts fit the current column count, then clamps them
            // to 1..maxRows.
            Vector2int minMaxRowsForCols = container.GetRowsForColsMinMax((int)colsSlider.value);
            rowsSlider.minValue = Mathf.Clamp(minMaxRowsForCols.x, 1, container.maxRows);
            rowsSlider.maxValue = Mathf.Clamp(minMaxRowsForCols.y, 1, container.maxRows);
            // When only one row count is possible, the slider is locked and its handle and fill
            // are hidden.
            rowsSlider.interactable = rowsSlider.minValue == rowsSlider.maxValue ? false : true;
            rowsSlider.handleRect.gameObject.SetActive(rowsSlider.minValue == rowsSlider.maxValue ? false : true);
            rowsSlider.fillRect.gameObject.SetActive(rowsSlider.minValue == rowsSlider.maxValue ? false : true);
            rowsValueTxt.text = rowsSlider.value.ToString();
        }

        void PrepareColsForRows()
        {
            Vector2int minMaxColsForRows = container.GetColsForRowsMinMax((int)rowsSlider.value);
            // Column bounds are clamped to 2..maxCols and the value is set to their midpoint, e.g.
            // bounds 4 and 8 give 6.
            colsSlider.minValue = Mathf.Clamp(minMaxColsForRows.x, 2, container.maxCols);
            colsSlider.maxValue = Mathf.Clamp(minMaxColsForRows.y, 2, container.maxCols);
            colsSlider.value = (colsSlider.minValue + colsSlider.maxValue) / 2f;
            colsSlider.interactable = colsSlider.minValue == colsSlider.maxValue ? false : true;
            colsSlider.handleRect.gameObject.SetActive(colsSlider.minValue == colsSlider.maxValue ? false : true);
            colsSlider.fillRect.gameObject.SetActive(colsSlider.minValue == colsSlider.maxValue ? false : true);
            colsValueTxt.text = colsSlider.value.ToString();
        }

        #endregion

        #region Events
        // Change Cols by slider and also set maximum value for slider of rows.
        public void OnColsChange()
        {
            colsValueTxt.text = colsSlider.value.ToString();
            PrepareRowsForCols();

            if (connected)
            {
                // With proportion 2, moving columns to 8 sets rows to 4.
                rowsSlider.value = colsSlider.value / proportion;
            }
        }

        // Rows set by OnColsChange from the proportion do not move the columns back.
        public void OnRowsChange()
        {
            rowsValueTxt.text = rowsSlider.value.ToString();
            // The check uses the rounded ratio value, so rows equal to round(cols / proportion),
            // e.g. 4 for 8 columns at 2, leave the columns alone. Any other row value sets the
            // columns to rows * proportion.
            if (connected && rowsSlider.value != Mathf.Round(colsSlider.value / proportion))
            {
                colsSlider.value = rowsSlider.value * proportion;
            }
        }

        public void Accept()
        {
            parameters["colsNumber"] = colsSlider.value.ToString();
            parameters["rowsNumber"] = rowsSlider.value.ToString();
            parameters["style"] = style.ToString();

            parameters["sorting"] = currentSortingKey;
            // The switch holds a SpacingSize name, which is stored as its numeric value so Open
            // can read it back with int.Parse.
            parameters["spacing"] = ((int)Enum.Parse(typeof(GridContainer.SpacingSize), spacingSwitch.GetCurrentValue())).ToString();

            Save();

            // The grid is refreshed only when it is active in the hierarchy.
            if (container.gameObject.activeInHierarchy)
                container.Refresh(1, true, true, true);

            Close();
        }

        public void Close()
        {
            self.gameObject.SetActive(false);
        }

        /// <summary>
        /// Writes nothing for an empty dictionary. Otherwise it creates the GridsConfig folder if
        /// needed and writes the parameters as one JSON object.
        /// </summary>
        void Save()
        {
            if (parameters.Count > 0)
            {
                string path = Path.GetDirectoryName(savePath);

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                IO.SaveToFile(savePath, new JSONObject(parameters).ToString());
            }
        }

        /// <summary>
        /// Same file write as the instance Save, for callers that have a grid name and parameters
        /// but have not opened the panel.
        /// </summary>
        public static void Save(string gridName, Dictionary<string, string> parameters)
        {
            if (parameters.Count > 0)
            {
                string savePath = Path.Combine(Path.Combine(Application.persistentDataPath, "GridsConfig"), gridName);

                string path = Path.GetDirectoryName(savePath);

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                IO.SaveToFile(savePath, new JSONObject(parameters).ToString());
            }
        }

        #endregion
    }
}
