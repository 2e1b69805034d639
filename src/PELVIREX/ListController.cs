/*
 * The component PELVIREX.UI.ListController: a titled list of element rows built on top of the
 * scene's main canvas. Clear and Disable close the list; Close, its "close" button, also runs
 * onClose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX.UI
{
    public class ListController : MonoBehaviour
    {
        public Text title;
        public List<object> elements;
        public VoidMethod onClose;

        /// <summary>The list that holds a row (the row or its nearest parent with a ListController).</summary>
        public static ListController Holding(Transform row)
        {
            for (Transform t = row; t != null; t = t.parent)
                if (t.GetComponent<ListController>() != null)
                    return t.GetComponent<ListController>();
            return null;
        }

        public static GameObject Create(string title, List<object> elements, object arg3 = null, bool arg4 = false, bool arg5 = false, VoidMethod onClose = null, bool arg7 = false, float arg8 = 0)
        {
            ListController list = Dialogs.Information.Open<ListController>("ListController");
            GameObject go = list.gameObject;
            list.title = Dialogs.Information.Label(go.transform, "title", title);
            Dialogs.Information.AddButton(go.transform, "close", "X", list.Close);
            list.elements = elements;
            list.onClose = onClose;
            foreach (object o in elements)
            {
                GameObject element = (GameObject)o;
                element.transform.SetParent(go.transform, false);
                ListVerticalTextElement text = element.GetComponent<ListVerticalTextElement>();
                if (text != null)
                    text.listController = list;
                ListVerticalImage image = element.GetComponent<ListVerticalImage>();
                if (image != null)
                    image.listController = list;
            }
            return go;
        }

        public void Close()
        {
            if (onClose != null)
                onClose();
            Clear();
        }

        public void Clear()
        {
            Dialogs.Information.Close(gameObject);
        }

        public void Disable()
        {
            Clear();
        }
    }
}
