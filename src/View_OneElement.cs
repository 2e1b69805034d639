/*
 * An enlarged view of one pictogram: it shows the large image and upper-case name and reads the
 * name aloud. Closing the view frees the image, and AddToExpression adds the pictogram to the main
 * sentence bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class View_OneElement : SubView
{
	public Image img;
	public Text txt;

	/// <summary>
	/// Handle returned by ImageUtility.AddImage; Disable passes it to RemoveImage when set.
	/// </summary>
	private ulong? imageID;
	private Pictogram currentPictogram;

	private static View_OneElement instance;
	public static View_OneElement Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (Resources.FindObjectsOfTypeAll(typeof(View_OneElement))[0] as View_OneElement);
			}
			return instance;
		}
	}

	/// <summary>
	/// Static so that a long-pressed main-screen tile can open the view directly with its
	/// pictogram.
	/// </summary>
	public static void Enable(Pictogram p)
	{
		Instance.Enable();
		// The 400 size image is loaded into img; its handle is kept so Disable can release it.
		Instance.imageID = ImageUtility.AddImage(p, Instance.img, null, ImageUtility.ImageSize._400);
		Instance.currentPictogram = p;

		SpeakerController.Read(p.GetName(), true);

		Instance.txt.text = p.GetName().ToUpper();
		Instance.gameObject.SetActive(true);
	}

	public override void Disable()
	{
		if (imageID != null)
		{
			ImageUtility.RemoveImage(imageID, true);
		}
		base.Disable();
	}

	/// <summary>
	/// Adds the current pictogram to the sentence bar and closes the view.
	/// </summary>
	public void AddToExpression()
	{
		View_Main.Instance.sentenceBar.AddToBar(currentPictogram);
		Instance.Disable();
	}
}
