/*
 * ListVerticalImage: the image row of a
 * PELVIREX.UI.ListController list (UniversalElements.listVerticalImage). A click passes the row
 * itself to callback.
 */
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;
using PELVIREX.UI;

public class ListVerticalImage : MonoBehaviour
{
    public Text label;
    public Image image;
    public Button button;

    public ListController listController;

    ObjectMethod callback;

    public void Initialize(string text, object arg2, object arg3, ObjectMethod callback, object arg5)
    {
        label.text = text;
        this.callback = callback;
        button.onClick.AddListener(Click);
    }

    public void Click()
    {
        // The list that holds this row: callbacks close it through listController.
        if (listController == null)
            listController = ListController.Holding(transform);
        if (callback != null)
        {
            callback.Invoke(this);
        }
    }
}
