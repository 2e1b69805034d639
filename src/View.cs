/*
 * The base of a full-screen view that is shown and hidden as a whole.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class View : MonoBehaviour
{
    public string viewTitle;

    public virtual void Enable()
    {
        gameObject.SetActive(true);
    }

    public virtual void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The view's active buttons, for switch scanning.
    /// </summary>
    public List<GameObject> GetSelectables()
    {
        List<GameObject> list = new List<GameObject>();
        foreach (Button b in GetComponentsInChildren<Button>())
            if (b.gameObject.activeInHierarchy && b.interactable)
                list.Add(b.gameObject);
        return list;
    }
}
