/*
 * Limits which items of a fixed set of existing GameObjects are shown, switching them through
 * their IDynamicList component. Only a window of about rowsPerScreen + 3 items from firstID is
 * visible at a time. Init starts a coroutine that measures the first item after two frames and
 * shows the first window. CheckHeight, fed a normalized scroll position, then slides the window or
 * rebuilds it after a large jump. Unlike InstancesCtrl it creates nothing and sets no padding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PELVIREX
{
    public class VisibilityCtrl : MonoBehaviour
    {

        public int firstLine;
        public int firstID;
        public int lastID;

        /// <summary>
        /// Items in display order; every entry shown or hidden needs an IDynamicList component.
        /// </summary>
        public List<GameObject> list;
        public Transform content;

        float delta;
        float spacing;
        int rowsPerScreen;
        int maxRowsNumber;

        /// <summary>
        /// Does nothing for an empty list; the window is set up by the coroutine.
        /// </summary>
        public void Init(List<GameObject> list, float spacing)
        {
            if (list.Count > 0)
            {
                this.list = list;
                this.spacing = spacing;

                StartCoroutine(InitCo());
            }
        }

        private IEnumerator InitCo()
        {
            yield return null;
            yield return null;

            // Measured from the first item's sizeDelta two frames after Init.
            delta = list[0].GetComponent<RectTransform>().sizeDelta.y + spacing;

            RectTransform viewport = content.parent.GetComponent<RectTransform>();
            rowsPerScreen = Mathf.CeilToInt(viewport.rect.height / delta);
            maxRowsNumber = rowsPerScreen + 3;

            firstLine = 0;
            firstID = 0;
            lastID = 0;

            for (int i = 0; i < maxRowsNumber; i++)
            {
                if (i >= list.Count)
                {
                    break;
                }
                list[i].GetComponent<IDynamicList>().Visible();
                lastID = i;
            }
        }

        /// <summary>
        /// Uses rowsPerScreen and maxRowsNumber, so InitCo must have finished first.
        /// </summary>
        public void CheckHeight(float value)
        {
            int line = CalculateFirstLine(value);
            int diff = line - firstLine;

            // A jump wider than the window hides every visible item and shows a full window
            // starting at line.
            if (Mathf.Abs(diff) > maxRowsNumber)
            {
                // Hide current instances
                for (int i = firstID; i <= lastID; i++)
                {
                    list[i].GetComponent<IDynamicList>().Invisible();
                }

                // Reset counters
                firstLine = line;
                firstID = line;
                lastID = line;

                // Show right element number
                for (int i = line; i < maxRowsNumber + line; i++)
                {
                    if (i >= list.Count)
                    {
                        break;
                    }
                    list[i].GetComponent<IDynamicList>().Visible();
                    lastID = i;
                }
            }
            else
            {
                Move(diff);
            }
        }

        /// <summary>
        /// Same mapping as the other controllers, e.g. 30 items, 8 per screen, position 0 gives 22
        /// + 1 - 3 = 20, and 20 + 8 fits within 30.
        /// </summary>
        public int CalculateFirstLine(float scrollPosition)
        {
            int result = (int)((1 - scrollPosition) * (list.Count - rowsPerScreen) + 1) - 3;

            if (result < 0)
            {
                result = 0;
            }
            else if (result + rowsPerScreen > list.Count)
            {
                result = list.Count - rowsPerScreen;
            }
            return result;
        }

        /// <summary>
        /// Each step hides the item leaving one end and shows the one entering the other. It stops
        /// at either end, and only steps taken count toward firstLine.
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
                        if (lastID >= list.Count - 1)
                        {
                            break;
                        }
                        list[firstID].GetComponent<IDynamicList>().Invisible();
                        lastID++;
                        firstID++;
                        realMoved++;

                        list[lastID].GetComponent<IDynamicList>().Visible();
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
                        list[lastID].GetComponent<IDynamicList>().Invisible();
                        lastID--;
                        firstID--;
                        realMoved--;

                        list[firstID].GetComponent<IDynamicList>().Visible();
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
