/*
 * ListVerticalTextElement: the text row of a
 * PELVIREX.UI.ListController list (listVerticalPrefab). A click passes the row itself to callback;
 * data holds the obj given to Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;
using PELVIREX.UI;

public class ListVerticalTextElement : MonoBehaviour
{
    public Text label;
    public Button button;

    public object data;
    public ListController listController;

    ObjectMethod onLongClick;
    ObjectMethod callback;
    ObjectMethod onDelete;

    public void Initialize(string text, ObjectMethod onLongClick, ObjectMethod callback, object obj = null, ObjectMethod onDelete = null, object arg6 = null, object arg7 = null, bool arg8 = true)
    {
        label.text = text;
        this.onLongClick = onLongClick;
        this.callback = callback;
        this.onDelete = onDelete;
        data = obj;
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
