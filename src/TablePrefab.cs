/*
 * Grid cell for a command view. It shows the view's name and the first available pictogram image
 * among its commands, or a placeholder when none has one.
 */
using PELVIREX;
using protoUI;
using UnityEngine;
using UnityEngine.UI;

public class TablePrefab : GridElement, IGridElement
{
    public Image fillImage;
    CommandView myView;
    public Sprite placeholderForImage;

    public void Init(System.Object ob, GridContainer container, ObjectMethod onClick)
    {
        // ob must be a CommandView, since myView is dereferenced below.
        myView = ob as CommandView;
        respectHierarchy = false;
        this.container = container;
        this.onClick = onClick;
        myObject = ob;
        iData = myView;

        text.text = GetStringWithDisplayType(myView.name);
        bool imageUploaded = false;
        // The first command whose pictogram exists in Data.pictograms and has an image wins; ID
        // keeps what AddImage returns.
        foreach (CommandPictogram cp in myView.commands)
        {
            if (Data.pictograms.ContainsKey(cp.pictogramID) && Data.pictograms[cp.pictogramID].GetImage() != null)
            {
                ID = ImageUtility.AddImage(container, Data.pictograms[cp.pictogramID], this.image, null, imageSize, ImageUtility.ImageSize._400);
                imageUploaded = true;
                break;
            }
        }
        if (!imageUploaded)
        {
            image.sprite = placeholderForImage;
        }
    }
}
