/*
 * Clickable labelled entry with an optional icon and payload; the icon object is hidden when no
 * sprite is given, a click runs the stored callback if one is set, and Clear destroys the whole
 * entry.
 */
using PELVIREX;
using UnityEngine;
using UnityEngine.UI;

public class UniversalBreak : MonoBehaviour, IClear
{
    public Image img;
    public Text txt;
    private VoidMethod onClick;
    public object data;

    public void Init(string title, VoidMethod clickMethod = null, Sprite s = null)
    {
        txt.text = title;
        if (img != null)
        {
            if (s != null)
            {
                img.sprite = s;
            }
            else
            {
                // The icon object is deactivated rather than left blank, and nothing here
                // reactivates it.
                img.gameObject.SetActive(false);
            }
        }
        onClick = clickMethod;
    }

    /// <summary>
    /// Same as the first Init, but also stores a payload in data that callers can read back.
    /// </summary>
    public void Init(string title, VoidMethod clickMethod, object data, Sprite s = null)
    {
        txt.text = title;
        onClick = clickMethod;
        this.data = data;
        if (img != null)
        {
            if (s != null)
            {
                img.sprite = s;
            }
            else
            {
                img.gameObject.SetActive(false);
            }
        }
    }

    public void OnClick()
    {
        if (onClick != null)
        {
            onClick();
        }
    }

    public virtual void Clear()
    {
        Destroy(this.gameObject);
    }
}
