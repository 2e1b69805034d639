/*
 * Virtual scrolling list whose items are built on demand: each index has a factory delegate, and
 * only about rowsPerScreen + 3 items exist at once, tracked by index in elements. Init starts a
 * coroutine that builds item 0, measures it after two frames and builds the rest of the first
 * window. CheckHeight, fed by scroll position, slides the window item by item or, after a jump
 * larger than the window, rebuilds it at the new line. Top and bottom padding stand in for the
 * items outside the window, so the content keeps its full height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class InstancesCtrl : MonoBehaviour
    {
        /// <summary>
        /// Called every time its index enters the window; the object it returns is destroyed when
        /// the index leaves.
        /// </summary>
        public delegate GameObject InstObject();

        public int firstLine;
        public int firstID;
        public int lastID;

        List<InstObject> instList;
        public Transform content;

        float delta;
        float spacing;
        /// <summary>
        /// Live items keyed by their index in instList.
        /// </summary>
        Dictionary<int, GameObject> elements = new Dictionary<int, GameObject>();
        int rowsPerScreen;
        int maxRowsNumber;
        float rowHeight;
        LayoutGroup layout;

        bool ready;

        /// <summary>
        /// Does nothing for an empty list. Scrolls the view to its top before the window is built.
        /// </summary>
        public void Init(List<InstObject> instancesGenerateMethods, float spacingBtwElements, LayoutGroup layout)
        {
            if (instancesGenerateMethods.Count > 0)
            {
                this.instList = instancesGenerateMethods;
                this.spacing = spacingBtwElements;

                this.layout = layout;

                this.firstLine = 0;
                firstID = 0;
                lastID = 0;

                content.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

                StartCoroutine(InitCo());
            }
        }

        private IEnumerator InitCo()
        {
            var firstGO = Inst(0);

            // Measurement happens two frames after item 0 is built.
            yield return null;
            yield return null;

            delta = firstGO.GetComponent<RectTransform>().sizeDelta.y + spacing;

            RectTransform viewport = content.parent.GetComponent<RectTransform>();
            rowsPerScreen = Mathf.CeilToInt(viewport.rect.height / delta);
            maxRowsNumber = rowsPerScreen + 3;
            // Padding uses the rect height, while delta and rowsPerScreen use sizeDelta.
            rowHeight = firstGO.GetComponent<RectTransform>().rect.height;

            // Starts at 1 because item 0 already exists.
            for (int i = 1; i < maxRowsNumber; i++)
            {
                if (i >= instList.Count)
                {
                    break;
                }
                Inst(i);
                lastID = i;
            }

            RefreshPads();

            ready = true;
        }

        /// <summary>
        /// Example: 100 items, rowHeight 40, spacing 10 and window 20..32 give top 1000 and bottom
        /// 67 * 50 = 3350.
        /// </summary>
        private void RefreshPads()
        {
            float topAddPixels = firstID;
            float bottomAddPixels = instList.Count - lastID - 1;

            topAddPixels *= rowHeight + spacing;
            bottomAddPixels *= rowHeight + spacing;

            layout.padding.top = (int)topAddPixels;
            layout.padding.bottom = (int)bottomAddPixels;
        }

        /// <summary>
        /// Ignored until InitCo has measured and built the first window.
        /// </summary>
        public void CheckHeight(Vector2 value)
        {
            if (ready)
            {
                int line = CalculateFirstLine(value.y);
                int diff = line - firstLine;

                // A jump wider than the pool shares no item with the current window, so all live
                // items are destroyed and the window is rebuilt from line.
                if (Mathf.Abs(diff) > maxRowsNumber)
                {
                    // Destroy current instances
                    for (int i = firstID; i <= lastID; i++)
                    {
                        Destruct(i);
                    }

                    // Reset counters
                    firstLine = line;
                    firstID = line;
                    lastID = line;

                    // Create right element number
                    for (int i = line; i < maxRowsNumber + line; i++)
                    {
                        if (i >= instList.Count)
                        {
                            break;
                        }
                        InstLast(i);
                        lastID = i;
                    }
                }
                else
                {
                    Move(diff);
                }
                RefreshPads();
            }
        }

        private GameObject InstLast(int i)
        {
            GameObject go = Inst(i);
            go.transform.SetAsLastSibling();
            return go;
        }

        private GameObject InstFirst(int i)
        {
            GameObject go = Inst(i);
            go.transform.SetAsFirstSibling();
            return go;
        }

        /// <summary>
        /// Builds item i under content at unit scale. An object still registered for i is destroyed
        /// and replaced; sibling order is left to InstLast and InstFirst.
        /// </summary>
        private GameObject Inst(int i)
        {
            GameObject go = instList[i].Invoke();
            go.transform.SetParent(content);
            go.transform.localScale = Vector3.one;
            if (!elements.ContainsKey(i))
            {
                elements.Add(i, go);
            }
            else {
                Destruct(i);
                // Destruct removed the key, and the indexer assignment adds it back.
                elements[i] = go;
            }

            return go;
        }

        /// <summary>
        /// i must be a key of elements for the lookup. Unity's != null also treats an already
        /// destroyed object as null, so it is only removed from the dictionary.
        /// </summary>
        private void Destruct(int i)
        {
            if (elements[i] != null)
            {
                var clearable = elements[i].GetComponent<IClear>();
                if (clearable != null)
                    clearable.Clear();
                Destroy(elements[i]);
            }

            elements.Remove(i);
        }

        public void Clear()
        {
            // Iterates over a copy of the keys because Destruct removes entries.
            foreach (var k in elements.Keys.ToList())
            {
                Destruct(k);
            }
            instList = null;
            ready = false;
        }

        /// <summary>
        /// Same mapping as in HierarchyContainer, e.g. 50 items, 10 per screen, position 0.25 gives
        /// (0.75 * 40 + 1) = 31, minus 3 is 28.
        /// </summary>
        public int CalculateFirstLine(float scrollPosition)
        {
            int result = (int)((1 - scrollPosition) * (instList.Count - rowsPerScreen) + 1) - 3;

            if (result < 0)
            {
                result = 0;
            }
            else if (result + rowsPerScreen > instList.Count)
            {
                result = instList.Count - rowsPerScreen;
            }
            return result;
        }

        /// <summary>
        /// Going forward, each step destroys the first item and builds the next after the last;
        /// going back, it destroys the last and builds the previous before the first. It stops at
        /// either end, and only steps taken count toward firstLine.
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
                        if (lastID >= instList.Count - 1)
                        {
                            break;
                        }
                        Destruct(firstID);
                        lastID++;
                        firstID++;
                        realMoved++;

                        InstLast(lastID);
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
                        Destruct(lastID);
                        lastID--;
                        firstID--;
                        realMoved--;

                        InstFirst(firstID);
                    }
                }
            }

            if (realMoved != 0)
            {
                firstLine += realMoved;
            }
        }
    }
}
