/*
 * Scrolls the nearest visible list while the virtual pointer rests on a screen edge. Each OnBound
 * call runs Run: the first picks a ScrollRect of the matching orientation, places this indicator
 * at its centre and shows one arrow, and later calls add frame time to boundTimer. Update turns
 * that time into the fill amount and, once the fill is full, scrolls every frame. When boundTimer
 * stops growing and b is set, Stop hides the indicator and clears the timers. Candidate scrolls
 * are stored by string key, each with a level that ranks ahead of distance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class GCScrollHelper : MonoBehaviourPELVIREX
    {
        public Dictionary<string, Level> verticalsScrolls = new Dictionary<string, Level>();
        public Dictionary<string, Level> horizontalScrolls = new Dictionary<string, Level>();
        /// <summary>
        /// When false, Update never calls Stop, so the indicator and timer remain after the pointer
        /// leaves the edge.
        /// </summary>
        public bool b = true;

        private ScrollRect bestScroll;

        public Image fillImage;

        public GameObject arrowUp, arrowDown, arrowLeft, arrowRight;

        /// <summary>
        /// Amount passed to ScrollVertically or ScrollHorizontally each frame; its sign gives the
        /// direction.
        /// </summary>
        private float value;

        private Transform firstParent;

        private float boundTimer;

        /// <summary>
        /// boundTimer's value at the previous Update. When the two are equal, no OnBound call added
        /// time since then.
        /// </summary>
        private float lastTimer;

        private bool horizontal;

        /// <summary>
        /// 0 means no edge; 1 to 4 mean up, right, down, left. Moving to a different edge calls
        /// Stop so the fill starts over.
        /// </summary>
        private ushort lastBound;

        /// <summary>
        /// When choosing a scroll, a higher level wins regardless of distance.
        /// </summary>
        public class Level
        {
            public ScrollRect scroll;
            public int level;
            public Level(ScrollRect scroll, int level)
            {
                this.scroll = scroll;
                this.level = level;
            }
        }
        public static GCScrollHelper self;
        public override void OnAppStart()
        {
            self = this;
        }

        /// <summary>
        /// Called each frame the pointer rests on the top edge; the other three edge methods follow
        /// the same pattern.
        /// </summary>
        public void OnBoundUp()
        {
            if (lastBound != 1)
            {
                lastBound = 1;
                Stop();
            }
            horizontal = false;
            Run(100f);
        }

        public void OnBoundRight()
        {
            if (lastBound != 2)
            {
                lastBound = 2;
                Stop();
            }
            horizontal = true;
            Run(100f);
        }

        public void OnBoundDown()
        {
            if (lastBound != 3)
            {
                lastBound = 3;
                Stop();
            }
            horizontal = false;
            Run(-100f);
        }

        public void OnBoundLeft()
        {
            if (lastBound != 4)
            {
                lastBound = 4;
                Stop();
            }
            horizontal = true;
            Run(-100f);
        }

        void Run(float v)
        {
            // An inactive object means no scroll has been chosen yet, so this call only selects
            // one and adds no time. If no active scroll is found, the object stays inactive.
            if (!gameObject.activeSelf)
            {
                if (verticalsScrolls.Count > 0 || horizontalScrolls.Count > 0)
                {
                    bestScroll = GetNearestScroll();
                    if (bestScroll != null)
                    {
                        firstParent = transform.parent;
                        value = v;
                        // Parenting to the scroll with centred anchors places the indicator at the
                        // scroll's centre. SetParent(firstParent) keeps the world position, so it
                        // stays over the scroll.
                        transform.SetParent(bestScroll.transform, false);
                        transform.SetAsLastSibling();
                        RectTransform rect = GetComponent<RectTransform>();
                        rect.anchorMin = new Vector2(0.5f, 0.5f);
                        rect.anchorMax = new Vector2(0.5f, 0.5f);
                        rect.anchoredPosition = Vector3.zero;
                        rect.localPosition = Vector3.zero;
                        gameObject.SetActive(true);
                        arrowUp.SetActive(v > 0f && !horizontal);
                        arrowDown.SetActive(v < 0f && !horizontal);
                        arrowRight.SetActive(v > 0f && horizontal);
                        arrowLeft.SetActive(v < 0f && horizontal);
                        transform.SetParent(firstParent);
                        return;
                    }
                    return;
                }
            }
            boundTimer += Time.deltaTime;
        }

        void Update()
        {
            if(boundTimer > lastTimer && bestScroll != null)
            {
                // With boundTimer 0.5 and SelectTime 2, the fill is 0.25.
                float fill = boundTimer / VirtualMouse.SelectTime;
                if (fill >= 1f)
                {
                    // Once full, the scroll moves by value on every frame in which the edge is
                    // still held.
                    if (horizontal)
                        bestScroll.ScrollHorizontally(value);
                    else
                        bestScroll.ScrollVertically(value);
                    fillImage.fillAmount = 1f;
                }
                else
                {
                    fillImage.fillAmount = fill;
                }
                lastTimer = boundTimer;
            }
            else
            {
                // Reached when boundTimer has not grown since the previous Update or no scroll is
                // chosen. Stop deactivates the object, which also ends Update calls.
                if(b)
                {
                    Stop();
                    lastBound = 0;
                }
            }
        }

        void Stop()
        {
            bestScroll = null;
            fillImage.fillAmount = 0f;
            gameObject.SetActive(false);
            boundTimer = 0f;
            lastTimer = 0f;
        }

        /// <summary>
        /// Returns the active scroll with the highest level, breaking ties by distance from the
        /// virtual pointer to the scroll's world position. Levels 1 at distance 50 and 2 at
        /// distance 300 give the level-2 scroll. Returns null if none is active.
        /// </summary>
        ScrollRect GetNearestScroll()
        {
            Dictionary<string, Level> scrolls;
            if (horizontal)
                scrolls = horizontalScrolls;
            else
                scrolls = verticalsScrolls;
            int i = 0;
            ScrollRect currentScroll = null;
            float currentDistance = 0f;
            int currentLevel = 0;
            // Candidates are checked in dictionary value order, so with equal level and distance
            // the earlier one wins.
            List<Level> scrollsList = scrolls.Values.ToList();
            for(i = 0; i < scrolls.Count; i++)
            {
                if(scrollsList[i].scroll.gameObject.activeInHierarchy)
                {
                    currentScroll = scrollsList[i].scroll;
                    currentLevel = scrollsList[i].level;
                    currentDistance = Vector3.Distance(VirtualMouse.VirtualPosition, currentScroll.transform.position);
                    break;
                }
            }
            // Skips the scroll already chosen. If none was active, i passes Count and the second
            // loop does not run.
            i++;
            for(; i < scrolls.Count; i++)
            {
                if (scrollsList[i].scroll.gameObject.activeInHierarchy)
                {
                    float distance = Vector3.Distance(VirtualMouse.VirtualPosition, scrollsList[i].scroll.transform.position);
                    if (scrollsList[i].level > currentLevel)
                    {
                        currentScroll = scrollsList[i].scroll;
                        currentLevel = scrollsList[i].level;
                        currentDistance = distance;
                    }
                    else if (scrollsList[i].level == currentLevel && distance < currentDistance)//is it better than current
                    {
                        //choose it
                        currentScroll = scrollsList[i].scroll;
                        currentDistance = distance;
                    }
                }
            }

            return currentScroll;
        }
    }
}
