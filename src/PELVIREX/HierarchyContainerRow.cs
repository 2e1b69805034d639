/*
 * Drives one pooled row of HierarchyContainer. Init rebinds the row to a node and depth, replacing
 * its content with the node's own prefab, the container's element prefab or a plain text panel,
 * and sets the icon from the container's opened set. Action toggles the node: the container
 * splices descendants in or out, and the row updates the opened set by node id. Clear and Destroy
 * release the content, calling IClear on it first.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class HierarchyContainerRow : MonoBehaviour
    {
        public Text title;
        public Image image;
        public Button button;
        public RectTransform panel;
        public RectTransform rowContent;

        /// <summary>
        /// Component on the current content; holds the node this row shows.
        /// </summary>
        HierarchyContainerElement element;
        public HierarchyContainerElement Element { get { return element; } }

        HierarchyContainer container;
        public bool opened = false;

        int lvl;
        public int Level { get { return lvl; } }

        /// <summary>
        /// The bound node's children as the container reads them, without initsFilter; built anew
        /// on every read.
        /// </summary>
        public List<object> Children
        {
            get
            {
                return container.GetInitObjectChildren(Element.initObject);
            }
        }

        /// <summary>
        /// Called each time the pool rebinds this row; Clear first drops the previous content.
        /// </summary>
        public void Init(HierarchyContainer container, object initObject, int rowLvl)
        {
            lvl = rowLvl;

            this.container = container;
            Clear();

            this.gameObject.GetComponent<RectTransform>().sizeDelta = container.rowPrefab.GetComponent<RectTransform>().sizeDelta;
            // Indents by depth: levelSpacing 10 at depth 3 starts content 30 pixels in.
            rowContent.offsetMin = new Vector2(container.levelSpacing * rowLvl, 0);

            CustomHI custom = null;
            // For nodes that are not CustomHI the cast throws and is caught, leaving custom null.
            try
            {
                custom = (CustomHI)initObject;
            }
            catch (Exception) { }

            if (custom != null && custom.customPrefab != null)
            {
                var go = Instantiate(custom.customPrefab);
                element = go.AddComponent<HierarchyContainerElement>();
                element.Init(initObject, container);

                // The custom prefab's IInit receives only custom.data, not the CustomHI wrapper.
                var init = go.GetComponent<IInit>();
                if (init != null)
                    init.Init(custom.data);

                go.transform.SetParent(rowContent);
                var elementRect = go.GetComponent<RectTransform>();
                elementRect.localScale = Vector2.one;
                elementRect.anchorMin = new Vector2(0, 0);
                elementRect.anchorMax = new Vector2(1, 1);
                // Content fills rowContent except a 50-pixel left inset.
                elementRect.offsetMin = new Vector2(50, 0);
                elementRect.offsetMax = new Vector2(0, 0);

                Debug.Log(elementRect.localScale);
            }
            else if (container.elementPrefab != null)
            {
                var go = Instantiate(container.elementPrefab);
                element = go.AddComponent<HierarchyContainerElement>();
                element.Init(initObject, container);

                var init = go.GetComponent<IInit>();
                // Here IInit receives the node itself.
                if (init != null)
                    init.Init(initObject);

                go.transform.SetParent(rowContent);
                var elementRect = go.GetComponent<RectTransform>();
                elementRect.localScale = Vector2.one;
                elementRect.anchorMin = new Vector2(0, 0);
                elementRect.anchorMax = new Vector2(1, 1);
                elementRect.offsetMin = new Vector2(50, 0);
                elementRect.offsetMax = new Vector2(0, 0);
            }
            else
            {
                panel = Instantiate(container.textpanelPrefab).GetComponent<RectTransform>();
                panel.SetParent(rowContent);
                panel.localScale = Vector2.one;
                panel.anchorMin = new Vector2(0, 0);
                panel.anchorMax = new Vector2(1, 1);
                panel.offsetMin = new Vector2(0, 0);
                panel.offsetMax = new Vector2(0, 0);

                title = panel.GetComponentInChildren<Text>();
                // If the text panel prefab lacks the element, one is added along with a
                // transparent Image, which gives the panel a click target without drawing. A
                // Button forwards clicks to container.OnClick when it is set at that moment.
                element = panel.GetComponent<HierarchyContainerElement>();
                if (element == null)
                {
                    element = panel.gameObject.AddComponent<HierarchyContainerElement>();
                    panel.gameObject.AddComponent<Image>().color = Color.clear;
                    Button panelButton = panel.gameObject.AddComponent<Button>();
                    if (container.OnClick != null)
                        panelButton.onClick.AddListener(() => { container.OnClick(element); });
                }

                element.Init(initObject, container);
            }

            if (title != null)
            {
                title.text = container.GetInitObjectName(initObject);
            }

            // Looked up by id, so a reused row shows its new node's state.
            opened = container.openedDictionary.Contains(container.GetInitObjectID(element.initObject));

            //Refresh the state (button and icon)
            if (opened)
            {
                image.sprite = container.opened;
                button.interactable = true;
            }
            else if (Children.Count > 0)
            {
                image.sprite = container.closed;
                button.interactable = true;
            }
            else
            {
                image.sprite = container.leaf;
                button.interactable = false;
            }
        }

        public void Action()
        {
            if (opened)
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        private void Open()
        {
            // The splice's refresh runs at end of frame, after the id is recorded below.
            container.InsertRows(this);

            container.openedDictionary.Add(container.GetInitObjectID(element.initObject));
            opened = true;
            image.sprite = container.opened;
        }

        private void Close()
        {
            // Descendants' own ids stay in openedDictionary, so reopening this node restores them
            // expanded.
            container.RemoveRows(this);

            container.openedDictionary.Remove(container.GetInitObjectID(element.initObject));
            opened = false;
            image.sprite = container.closed;
        }

        /// <summary>
        /// Calls IClear on the content before destroying it; the text panel goes too, and title is
        /// dropped with it.
        /// </summary>
        public void Clear()
        {
            if (element != null)
            {
                var clearable = element.GetComponent<IClear>();
                if (clearable != null)
                    clearable.Clear();
                Destroy(element.gameObject);
            }

            if (panel != null)
            {
                Destroy(panel.gameObject);
                title = null;
            }
        }

        public void Destroy()
        {
            Clear();
            Destroy(this.gameObject);
        }
    }
}
