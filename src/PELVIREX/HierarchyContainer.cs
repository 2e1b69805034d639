/*
 * Shows a collapsible tree as a virtually scrolled list. The expanded tree is kept flattened in
 * currentInitList, with a parallel levels list of depths, and only a pool of up to rowsPerScreen +
 * 3 row objects exists, rebound to the items in the window firstID..lastID. Nodes are JSONObjects
 * with "children", "name" and "id" fields or IInitData objects, chosen by jsonMode. Rows call
 * InsertRows and RemoveRows to splice descendants in or out, and both end in Refresh, which
 * rebinds the pool at the next end of frame. Scrolling enters through CheckHeight, and top padding
 * pushes the pool down to the window's position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class HierarchyContainer : MonoBehaviour
    {
        /// <summary>
        /// Receives a node's child list and returns the list actually inserted under it; applied in
        /// the public InsertRows.
        /// </summary>
        public delegate List<object> ReturnInits_ObjMethod(List<object> objects);

        public GameObject rowPrefab;
        public GameObject elementPrefab;
        public GameObject textpanelPrefab;
        public Transform content;
        GameObject defaultElementPrefab;
        public GameObject scrollbarVertical;
        public int rowsPerScreen;
        public bool jsonMode = false;
        public bool createdInRuntime;
        public Sprite closed;
        public Sprite opened;
        public Sprite leaf;

        /// <summary>
        /// Every currently shown node in display order; levels[i] is the depth of
        /// currentInitList[i], so both lists must be changed together.
        /// </summary>
        List<object> currentInitList;
        public List<object> CurrentInitList { get { return currentInitList; } }

        ReturnInits_ObjMethod initsFilter;
        public ReturnInits_ObjMethod InitsGenerator { get { return initsFilter; } }

        ObjectMethod onClick;
        public ObjectMethod OnClick { get { return onClick; } }

        public float levelSpacing = 10;

        public int maxRowsNumber = 20;
        List<int> levels = new List<int>();
        /// <summary>
        /// Pooled rows in on-screen order; after a refresh rowsList[0] shows
        /// currentInitList[firstID].
        /// </summary>
        List<GameObject> rowsList = new List<GameObject>();

        /// <summary>
        /// Distance from one row to the next: row prefab height plus layout spacing.
        /// </summary>
        float delta;
        public UnityEngine.UI.VerticalLayoutGroup layout;

        /// <summary>
        /// Top padding the layout had at Init; restored by Clear and added to the scroll offset in
        /// UpdateHeight.
        /// </summary>
        float startedPadding;
        bool initialized;

        /// <summary>
        /// Index in currentInitList of the item bound to the first pooled row.
        /// </summary>
        int firstLine;

        /// <summary>
        /// Window bounds: lastID is the item in the last pooled row, firstID the item in the first.
        /// </summary>
        int lastID;
        int firstID;

        /// <summary>
        /// Set while a RefreshCo is pending, so several Refresh calls in one frame start one
        /// coroutine and CheckHeight waits.
        /// </summary>
        bool refreshing;
        bool inserting;

        /// <summary>
        /// Ids of expanded nodes. Keyed by id rather than row, so opened state survives row reuse,
        /// and ids of descendants stay when an ancestor closes.
        /// </summary>
        public HashSet<int> openedDictionary = new HashSet<int>();

        /// <summary>
        /// Loads the container prefab from Resources at "Prefabs/HierarchyContainer", instantiates
        /// it and marks it as built at runtime.
        /// </summary>
        public static HierarchyContainer Create()
        {
            var go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/HierarchyContainer"));
            var container = go.GetComponent<HierarchyContainer>();
            container.createdInRuntime = true;
            return container;
        }

        /// <summary>
        /// The root's own "children" become the top-level rows. jsonMode is set only before the
        /// first Init. With autocompleteIds every descendant gets a pre-order "id" first.
        /// </summary>
        public void Init(JSONObject json, bool autocompleteIds = true, ObjectMethod onClick = null, GameObject elementPrefab = null, ReturnInits_ObjMethod InitsGenerator = null)
        {
            if (!initialized)
            {
                jsonMode = true;
            }
            if (autocompleteIds)
            {
                Debug.Log("Number of rows = " + CompleteIds(json));
            }
            Init(GetInitObjectChildren(json), onClick, elementPrefab, InitsGenerator);
        }

        /// <summary>
        /// Runs only while not initialized; after that it does nothing until Clear. initList is
        /// kept as currentInitList itself and changes in place as nodes open and close.
        /// </summary>
        public void Init(List<object> initList, ObjectMethod onClick = null, GameObject elementPrefab = null, ReturnInits_ObjMethod InitsFilter = null)
        {
            if (!initialized)
            {

                initialized = true;
                initsFilter = InitsFilter;

                this.onClick = onClick;

                startedPadding = layout.padding.top;

                currentInitList = initList;
                for (int i = 0; i < currentInitList.Count; i++)
                {
                    levels.Add(0);
                }

                // Example: a 28-pixel row with 2 pixels spacing gives delta 30; a 300-pixel
                // viewport then gives rowsPerScreen 10 and a pool of at most 13 rows.
                delta = rowPrefab.GetComponent<RectTransform>().sizeDelta.y + layout.spacing;

                rowsPerScreen = Mathf.CeilToInt(content.parent.GetComponent<RectTransform>().rect.height / delta);
                maxRowsNumber = rowsPerScreen + 3;

                firstLine = 0;
                firstID = 0;
                lastID = 0;

                Refresh();
            }
        }

        /// <summary>
        /// Returns to the pre-Init state so Init can run again; currentInitList is left until the
        /// next Init replaces it.
        /// </summary>
        public void Clear()
        {
            layout.padding.top = (int)startedPadding;
            initialized = false;
            jsonMode = false;
            levels.Clear();
            openedDictionary.Clear();
            for (int i = 0; i < rowsList.Count; i++)
            {
                rowsList[i].GetComponent<HierarchyContainerRow>().Destroy();
            }
            rowsList.Clear();
        }

        public void ClearAndDestroy()
        {
            Clear();
            Destroy(this.gameObject);
        }

        public void Refresh()
        {
            if (!refreshing)
            {

                refreshing = true;
                StartCoroutine(RefreshCo());
            }
        }

        /// <summary>
        /// Waits until end of frame so every insert and removal made this frame is applied in one
        /// pass. It then binds pooled rows in order to items from firstID on, creating rows until
        /// the pool reaches maxRowsNumber.
        /// </summary>
        private IEnumerator RefreshCo()
        {
            yield return new WaitForEndOfFrame();
            int i = 0;
            for (int j = firstID; j < currentInitList.Count; j++)
            {
                var obj = currentInitList[j];

                // Modification or insert new row
                if (i < rowsList.Count)
                {
                    // An existing row keeps its slot and is just rebound.
                    ReinitRow(obj, i, levels[j], i);
                    i++;
                }
                else if (i >= maxRowsNumber)
                {
                    break;
                }
                else
                {
                    InitRow(obj, i, levels[j]);
                    i++;
                }
            }

            // Last item bound, from the i rows filled.
            lastID = firstID + i - 1;

            // Delete unused rows
            if (i < maxRowsNumber)
            {
                for (int j = rowsList.Count - 1; j >= i; j--)
                {
                    if (firstID != 0)
                    {
                        firstID--;
                        ReinitRow(currentInitList[firstID], 0, levels[firstID]);
                    }
                    else
                    {
                        Destroy(rowsList[j]);
                        rowsList.RemoveAt(j);
                    }
                }
            }

            RefreshContainerSize();

            if (rowsList.Count > 0)
            {
                // firstLine is recomputed from the node actually bound to the first row, found by
                // id.
                firstLine = FindMyInitPos(GetInitObjectID(rowsList[0].GetComponent<HierarchyContainerRow>().Element.initObject));
            }
            else {
                firstLine = 0;
            }

            UpdateHeight(firstLine);
            // Handle size is the visible fraction: container height over content height.
            scrollbarVertical.GetComponent<Scrollbar>().size = this.GetComponent<RectTransform>().rect.height / content.GetComponent<RectTransform>().rect.height;
            refreshing = false;
        }

        /// <summary>
        /// Returns -1 when go is not a pooled row.
        /// </summary>
        public int FindMyRowPos(GameObject go)
        {
            return rowsList.FindIndex(x => x == go);
        }

        /// <summary>
        /// Linear search by id, -1 if no shown node has it; with duplicate ids the first match
        /// wins.
        /// </summary>
        public int FindMyInitPos(int id)
        {
            return currentInitList.FindIndex(x => GetInitObjectID(x) == id);
        }

        /// <summary>
        /// Keeps sibling order equal to rowsList order so the vertical layout draws rows in list
        /// order.
        /// </summary>
        public void InitRow(object obj, int rowPos, int rowLvl)
        {
            GameObject go = Instantiate(rowPrefab);
            go.transform.SetParent(content);
            go.transform.SetSiblingIndex(rowPos);
            rowsList.Insert(rowPos, go);
            go.GetComponent<HierarchyContainerRow>().Init(this, obj, rowLvl);
            go.SetActive(true);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().sizeDelta = rowPrefab.GetComponent<RectTransform>().sizeDelta;
        }

        /// <summary>
        /// Moves the last pooled row (getLast true) or the first into slot rowPos and rebinds it,
        /// so Move scrolls by one item without creating objects.
        /// </summary>
        public void ReinitRow(object obj, int rowPos, int rowLvl, bool getLast = true)
        {
            GameObject go;
            if (getLast)
            {
                go = rowsList[rowsList.Count - 1];
                rowsList.RemoveAt(rowsList.Count - 1);
            }
            else {
                go = rowsList[0];
                rowsList.RemoveAt(0);
            }
            rowsList.Insert(rowPos, go);
            go.transform.SetSiblingIndex(rowPos);
            go.GetComponent<HierarchyContainerRow>().Init(this, obj, rowLvl);
        }

        /// <summary>
        /// Moves the row at oldPos to rowPos and rebinds it; RefreshCo passes the same slot for
        /// both.
        /// </summary>
        public void ReinitRow(object obj, int rowPos, int rowLvl, int oldPos)
        {
            GameObject go = rowsList[oldPos];
            rowsList.RemoveAt(oldPos);
            rowsList.Insert(rowPos, go);
            go.transform.SetSiblingIndex(rowPos);
            go.GetComponent<HierarchyContainerRow>().Init(this, obj, rowLvl);
        }

        /// <summary>
        /// Expands row: fetches its node's children, through initsFilter when set, inserts them
        /// right after the node one level deeper, then schedules a refresh. The node must be in
        /// currentInitList.
        /// </summary>
        public void InsertRows(HierarchyContainerRow row)
        {
            int pos = FindMyInitPos(GetInitObjectID(row.Element.initObject));

            List<object> childList;
            if (jsonMode)
            {
                if (initsFilter != null)
                {
                    childList = initsFilter(GetInitObjectChildrenFromJson((row.Element.initObject)));
                }
                else
                {
                    childList = GetInitObjectChildrenFromJson((row.Element.initObject));
                }
            }
            else
            {
                if (initsFilter != null)
                {
                    childList = initsFilter(((IInitData)(row.Element.initObject)).GetChildrenInits(true));
                }
                else {
                    childList = ((IInitData)(row.Element.initObject)).GetChildrenInits(true);
                    }
            }


            InsertRows(pos + 1, childList, row.Level + 1);

            Refresh();
        }

        /// <summary>
        /// Inserts initList at pos with depth rowLevel, then recursively inserts the children of
        /// any inserted node already in openedDictionary.
        /// </summary>
        private void InsertRows(int pos, List<object> initList, int rowLevel)
        {
            levels.InsertRange(pos, GenerateIntList(rowLevel, initList.Count));

            currentInitList.InsertRange(pos, initList);
            // Walks backwards so a nested insertion after child j does not shift the positions pos
            // + j + 1 of the earlier children still to handle.
            for (int j = initList.Count - 1; j >= 0; j--)
            {
                if (openedDictionary.Contains(GetInitObjectID(initList[j])))
                {
                    InsertRows(pos + j + 1, GetInitObjectChildren(initList[j]), rowLevel + 1);
                }
            }
        }

        /// <summary>
        /// Collapses row by removing every item after it until one at the row's level or shallower,
        /// then schedules a refresh.
        /// </summary>
        public void RemoveRows(HierarchyContainerRow row)
        {
            int pos = FindMyInitPos(GetInitObjectID(row.Element.initObject));
            int offset = row.Children.Count;

            // Starts past the direct children and extends over every following deeper item.
            // Example: a level-0 row at index 4 with two children, the first open with three
            // grandchildren, starts offset at 2, counts items 7 to 9, stops at the level-0 item 10
            // and removes five items from index 5.
            for (int j = pos + 1 + offset; j < currentInitList.Count; j++)
            {
                if (row.Level >= levels[j]) break;
                offset++;
            }
            levels.RemoveRange(pos + 1, offset);
            currentInitList.RemoveRange(pos + 1, offset);

            Refresh();
        }

        /// <summary>
        /// Sizes content as if every shown item had a row: one delta per item plus one spacing,
        /// with the viewport's width.
        /// </summary>
        public void RefreshContainerSize()
        {
            RectTransform cont = content.GetComponent<RectTransform>();
            RectTransform window = content.parent.GetComponent<RectTransform>();
            cont.sizeDelta = new Vector2(window.sizeDelta.x, (delta * currentInitList.Count) + layout.spacing);
        }

        /// <summary>
        /// Scroll handler taking the normalized position; ignored while a refresh is pending.
        /// </summary>
        public void CheckHeight(Vector2 value)
        {
            if (!refreshing)
            {
                int line = CalculateFirstLine(value.y);
                Move(line - firstLine);
            }
        }

        /// <summary>
        /// Maps the normalized position, 1 at top, to a first line three items early, clamped to
        /// the list. Example: 100 items, 10 per screen, position 0.5 gives (0.5 * 90 + 1) = 46,
        /// minus 3 is 43; position 1 gives -2, clamped to 0.
        /// </summary>
        public int CalculateFirstLine(float scrollPosition)
        {
            int result = (int)((1 - scrollPosition) * (currentInitList.Count - rowsPerScreen) + 1) - 3;

            if (result < 0)
            {
                result = 0;
            }
            else if (result + rowsPerScreen > currentInitList.Count)
            {
                result = currentInitList.Count - rowsPerScreen;
            }
            return result;
        }


        public void UpdateHeight(float firstVisibleLine)
        {
            layout.padding.top = (int)(firstVisibleLine * delta + startedPadding);
        }

        /// <summary>
        /// Shifts the window one item per step, recycling the first row to the end going forward or
        /// the last row to the front going back. It stops at either end of the list, and firstLine
        /// and padding follow only the steps taken.
        /// </summary>
        private void Move(int moved)
        {
            int realMoved = 0;
            if (moved != 0)
            {
                if (moved > 0)
                {
                    for (int i = 0; i < moved; i++)
                    {
                        if (lastID >= currentInitList.Count - 1)
                        {
                            break;
                        }
                        lastID++;
                        firstID++;
                        realMoved++;

                        ReinitRow(currentInitList[lastID], rowsList.Count - 1, levels[lastID], false);
                    }
                }
                else
                {
                    for (int i = 0; i > moved; i--)
                    {
                        if (firstID <= 0)
                        {
                            break;
                        }
                        lastID--;
                        firstID--;
                        realMoved--;

                        ReinitRow(currentInitList[firstID], 0, levels[firstID]);
                    }
                }
            }

            if (realMoved != 0)
            {
                firstLine += realMoved;
                UpdateHeight(firstLine);
            }
        }

        /// <summary>
        /// Returns length copies of value, e.g. (2, 3) gives [2, 2, 2].
        /// </summary>
        private List<int> GenerateIntList(int value, int length)
        {
            List<int> result = new List<int>();

            if (length > result.Capacity)
            {
                result.Capacity = length;
            }
            result.AddRange(Enumerable.Repeat(value, length));
            return result;
        }

        /// <summary>
        /// JSON mode reads the "id" field, as written by CompleteIds; otherwise IInitData.GetID.
        /// </summary>
        public int GetInitObjectID(object o)
        {
            if (jsonMode)
                return (int)((JSONObject)o)["id"].n;
            return ((IInitData)o).GetID();
        }

        public List<object> GetInitObjectChildren(object o)
        {
            if (jsonMode)
            {
                return GetInitObjectChildrenFromJson(o);
            }
            return ((IInitData)o).GetChildrenInits(true);
        }

        /// <summary>
        /// Numbers every non-null descendant of json, not json itself, in depth-first pre-order
        /// from startID, and returns the next unused id. From 0 that is the descendant count:
        /// children A (with child A1) and B get A 0, A1 1, B 2 and return 3.
        /// </summary>
        private int CompleteIds(JSONObject json, int startID = 0)
        {
            if (json["children"] != null && json["children"].list != null)
            {
                var childNodes = json["children"].list;
                for (int i = 0; i < childNodes.Count; i++)
                {
                    if (childNodes[i] != null)
                    {
                        childNodes[i].AddField("id", startID++);

                        startID = CompleteIds(childNodes[i], startID);
                    }
                }
            }

            return startID;
        }

        /// <summary>
        /// Non-null entries of the node's "children" list, or an empty list when the field or its
        /// list is missing.
        /// </summary>
        public List<object> GetInitObjectChildrenFromJson(object o)
        {
            if (((JSONObject)o)["children"] != null && ((JSONObject)o)["children"].list != null)
            {
                var childNodes = ((JSONObject)o)["children"].list;
                var children = new List<object>(childNodes.Count);
                for (int i = 0; i < childNodes.Count; i++)
                {
                    if (childNodes[i] != null)
                    {
                        children.Add(childNodes[i]);
                    }
                }
                return children;
            }
            return new List<object>();
        }

        public string GetInitObjectName(object o)
        {
            if (jsonMode)
                return ((JSONObject)o)["name"].str;
            return ((IInitData)o).GetName();
        }
    }
}
