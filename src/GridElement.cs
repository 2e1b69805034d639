/*
 * The base of a grid cell that shows one object (a pictogram, a reference, a command or a table)
 * with its label and image on its word type's colour; its button hands the object to the grid's
 * onClick. `loaded` is raised once per Initialize, when the image is in place or at once when there
 * is none.
 */
using PELVIREX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GridElement : MonoBehaviour
{
    public bool respectHierarchy = true;
    public bool avoidComponentsInitialization;
    public Lang.CaseType displayType;
    public Text text;
    public Image image;
    public Image checkPlace;
    public GameObject mark;
    public GridContainer container;
    public ObjectMethod onClick;
    public object myObject;
    public object iData;
    public ulong? ID;
    public ImageUtility.ImageSize imageSize = ImageUtility.ImageSize._150;
    public UnityEvent loaded = new UnityEvent();
    public PictogramReference preference;
    public Pictogram pictogram;

    public void Initialize(object ob, GridContainer container, ObjectMethod onClick)
    {
        ImageUtility.RemoveImage(ID, true);
        ID = null;
        this.container = container;
        this.onClick = onClick;
        myObject = ob;
        iData = ob;
        preference = ob as PictogramReference;
        pictogram = ob as Pictogram;
        CommandPictogram command = ob as CommandPictogram;
        int pictogramID = preference != null ? preference.pictogramID : command != null ? command.pictogramID : -1;
        if (pictogram == null)
            Data.pictograms.TryGetValue(pictogramID, out pictogram);


        if (!avoidComponentsInitialization && pictogram != null)
        {
            Image background = GetComponent<Image>();
            if (background != null)
                background.color = ColorsController.Instance.GetMyColor(pictogram);
            if (text != null)
                text.text = GetStringWithDisplayType(pictogram.GetName());
            if (image != null)
                ID = ImageUtility.AddImage(container, pictogram, image, loaded, imageSize, imageSize);
        }
        if (ID == null)
            loaded.Invoke();
    }

    /// <summary>
    /// The tile's button: hands the object to the grid's onClick.
    /// </summary>
    public void OnClick()
    {
        if (onClick != null)
            onClick(myObject);
    }

    public string GetStringWithDisplayType(string s)
    {
        if (string.IsNullOrEmpty(s))
            return s;
        switch (displayType)
        {
            case Lang.CaseType.lowercase: return s.ToLower();
            case Lang.CaseType.Firstletter: return s.Substring(0, 1).ToUpper() + s.Substring(1);
            default: return s;
        }
    }

    /// <summary>
    /// Shows the checkmark place in edit mode and hides it otherwise; the mark starts cleared.
    /// </summary>
    public void SelectMode(bool on)
    {
        checkPlace.gameObject.SetActive(on);
        if (mark != null)
            mark.SetActive(false);
    }

    public void Mark()
    {
        mark.SetActive(true);
    }

    public void DisableDisplaying()
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(false);
        GetComponent<Button>().interactable = false;
    }

    public void Clear()
    {
        ImageUtility.RemoveImage(ID, true);
        ID = null;
        if (image != null)
            image.sprite = null;
        myObject = null;
    }

    public virtual int GetID()
    {
        return pictogram != null ? pictogram.id : -1;
    }
}
