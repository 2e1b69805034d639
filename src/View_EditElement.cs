/*
 * The pictogram editor screen: the pictogram's image and name; Accept stores the typed name and saves,
 * both Accept and Close run the caller's onClose.
 */
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

public class View_EditElement : View
{
	private static View_EditElement instance;
	public static View_EditElement Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_EditElement))[0] as View_EditElement;
			}
			return instance;
		}
	}

	public GameObject listVerticalPrefab;
	public InputField nameField;
	public Image image;

	Pictogram pictogram;
	VoidMethod onClose;
	ulong? imageID;

	public void EnableFromView(Pictogram pictogram, VoidMethod onClose)
	{
		this.pictogram = pictogram;
		this.onClose = onClose;
		Enable();
		nameField.text = pictogram.GetName();
		imageID = ImageUtility.AddImage(pictogram, image, null, ImageUtility.ImageSize._400);
	}

	public void Accept()
	{
		pictogram.SetName(nameField.text);
		Data.Save();
		Close();
	}

	public void Close()
	{
		ImageUtility.RemoveImage(imageID, true);
		Disable();
		if (onClose != null)
			onClose();
	}
}
