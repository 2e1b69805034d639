// Stands in for the app's own class GridElement (missing from the first commit): the base of a grid cell
// that shows one object (a pictogram, a reference, a command or a table) with its label and image.
using PELVIREX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GridElement : MonoBehaviour
{
    public bool respectHierarchy = true;
    public bool avoidComponentsInitialization;
    public Text text;
    public Image image;
    public Image checkPlace;
    public GridContainer container;
    public ObjectMethod onClick;
    public object myObject;
    public object iData;
    public ulong? ID;
    public ImageUtility.ImageSize imageSize;
    public UnityEvent loaded = new UnityEvent();
    public PictogramReference preference;
    public Pictogram pictogram;

    public void Initialize(object ob, GridContainer container, ObjectMethod onClick)
    {
        throw new System.NotImplementedException();
    }

    public string GetStringWithDisplayType(string s)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Shows the checkmark place in edit mode and hides it otherwise.
    /// </summary>
    public void SelectMode(bool on)
    {
        checkPlace.gameObject.SetActive(on);
    }

    public void Mark()
    {
        throw new System.NotImplementedException();
    }

    public void DisableDisplaying()
    {
        throw new System.NotImplementedException();
    }

    public void Clear()
    {
        throw new System.NotImplementedException();
    }

    public virtual int GetID()
    {
        throw new System.NotImplementedException();
    }
}
