/*
 * Lets the user pick a brush thickness from a fixed list. It updates a preview image's height and
 * passes the chosen radius to the painter.
 */
using System.Collections.Generic;
using UnityEngine;
using PELVIREX;
using PELVIREX.UI;

namespace PELVIREX
{
    public class PainterToolSizeSlider : MonoBehaviourPELVIREX
    {
        public float onePxHeight = 0.7692308f;

        public RectTransform imageRt;

        public Painter painter;

        public override void OnAppStart()
        {
            // The brush starts at radius 1 when the app starts.
            painter.ChangeSize(1);
        }

        public void OnClick()
        {
            List<object> elements = new List<object>();

            GameObject go;
            go = GameObject.Instantiate(UniversalElements.Instance.listVerticalPrefab);
            // Each entry's data is a radius, and its label shows the width 2 * radius + 1. For
            // example, radius 1 gives 3px and radius 16 gives 33px.
            go.GetComponent<ListVerticalTextElement>().Initialize(TextTranslationModule.GetWord("Bardzo cienki") + " 3px", null, new ObjectMethod(ChangeBrushSize), 1, null, null, null, false);
            elements.Add(go);

            go = GameObject.Instantiate(UniversalElements.Instance.listVerticalPrefab);
            go.GetComponent<ListVerticalTextElement>().Initialize(TextTranslationModule.GetWord("Cienki") + " 7px", null, new ObjectMethod(ChangeBrushSize), 3, null, null, null, false);
            elements.Add(go);

            go = GameObject.Instantiate(UniversalElements.Instance.listVerticalPrefab);
            go.GetComponent<ListVerticalTextElement>().Initialize(TextTranslationModule.GetWord("Średni") + " 13px", null, new ObjectMethod(ChangeBrushSize), 6, null, null, null, false);
            elements.Add(go);

            go = GameObject.Instantiate(UniversalElements.Instance.listVerticalPrefab);
            go.GetComponent<ListVerticalTextElement>().Initialize(TextTranslationModule.GetWord("Gruby") + " 25px", null, new ObjectMethod(ChangeBrushSize), 12, null, null, null, false);
            elements.Add(go);

            go = GameObject.Instantiate(UniversalElements.Instance.listVerticalPrefab);
            go.GetComponent<ListVerticalTextElement>().Initialize(TextTranslationModule.GetWord("Bardzo gruby") + " 33px", null, new ObjectMethod(ChangeBrushSize), 16, null, null, null, false);
            elements.Add(go);

            // The list's title is passed as a literal string, not through TextTranslationModule.
            ListController.Create("Grubość pędzla.", elements,null,false,true,null, default, 6f);
        }

        void ChangeBrushSize(object o)
        {
            // The entry's data is unboxed to an int, so it must always be an int radius.
            int size = (int)o.Convert<ListVerticalTextElement>().data;
            // The preview height is onePxHeight times the pixel width. For example, radius 6 gives
            // 13 * onePxHeight.
            imageRt.sizeDelta = new Vector2(imageRt.sizeDelta.x, onePxHeight * (size * 2 + 1));
            painter.ChangeSize(size);
            // Clearing the list controller closes the picker after a choice.
            o.Convert<ListVerticalTextElement>().listController.Clear();
        }
    }
}
