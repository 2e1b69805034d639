/*
 * Offers the ways of adding a custom pictogram to a container: duplicating one, importing an image
 * from the PC, gallery or camera, or creating one and editing it. EnableFromContainer sets the
 * target container and the callback that runs when the view closes, and makes the left menu's
 * return button close the view the same way. In the demo, every add path first checks the custom
 * pictogram limit.
 */
using PELVIREX;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX.UI.Dialogs;

public class View_NewPictogramType : SubView
{
	/// <summary>
	/// Pictogram just created by an image-based add, so AddPictogramCallback can remove it if no
	/// image was set. Only one such add can be pending at a time.
	/// </summary>
	private int lastInsertedID;
	private int containerID;
	/// <summary>
	/// Callback passed in by the caller; InvokeAndDisable and the edit view's close call it when
	/// set.
	/// </summary>
	private VoidMethod disableEvent;

	private static View_NewPictogramType instance;
	public static View_NewPictogramType Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (Resources.FindObjectsOfTypeAll(typeof(View_NewPictogramType))[0] as View_NewPictogramType);
			}
			return instance;
		}
	}

	/// <summary>
	/// containerID defaults to 0 when the caller gives none.
	/// </summary>
	public void EnableFromContainer(VoidMethod disableEvent, int containerID = 0)
	{
		this.containerID = containerID;
		this.disableEvent = disableEvent;
		Enable();
		View_LeftMenu.Instance.SetReturnMethod(InvokeAndDisable);
	}

	public void Duplicate()
	{
		// In the demo, reaching the limit blocks adding: with a limit of 10 and 10 custom
		// pictograms, the demo message opens instead.
		if (CyrorixDemo.IsDemo() && CyrorixDemo.Instance.customPictogramsLimit <= Data.customData.customPictograms.Count)
		{
			CyrorixDemo.Instance.Open("Liczba własnych piktogramów jest ograniczona w tej wersji.");
		}
		else
		{
			// The container ID is copied to a local before the picker opens, so the duplicate goes
			// to the container chosen when Duplicate was called.
			var containerIDL = containerID;

			var categories = new System.Collections.Generic.List<PickerCategory>();
			categories.Add(new PickerCategory(Data.pictograms.Values.ToList(), "Piktogramy", ColorsController.Instance.picotgramColor));

			View_PickElements.Instance.Enable(categories, null,
			delegate (object o)
			{
				// A null result re-opens this view; a non-null result is a list of IDs of which
				// only the first is used.
				if (o != null)
				{
					var pickedIDs = o as System.Collections.Generic.List<int>;
					if (pickedIDs.Count > 0)
					{
						if (Data.pictograms[pickedIDs[0]].Children.Count > 0)
						{
							// For a pictogram with children, the first callback duplicates with
							// false as the second argument and the second callback uses the
							// default, just as one without children does.
							PopUpYesNo.Create("Skopiować z zawartością?", delegate
							{
								Data.pictograms[pickedIDs[0]].DuplicatePictogram(containerIDL, false);
								InvokeAndDisable();
							}, delegate
							{
								Data.pictograms[pickedIDs[0]].DuplicatePictogram(containerIDL);
								InvokeAndDisable();
							});
						}
						else
						{
							Data.pictograms[pickedIDs[0]].DuplicatePictogram(containerIDL);
							InvokeAndDisable();
						}
					}
					else
					{
						// An empty pick closes the view through the close callback without
						// duplicating anything.
						InvokeAndDisable();
					}
				}
				else
				{
					Enable();
				}
			},
			false, false, true, "Wybierz piktogram");

			// This view closes while the picker is open and is re-opened only if the picker
			// returns null.
			Disable();
		}
	}

	public void AddFromPC()
	{
		if (CyrorixDemo.IsDemo() && CyrorixDemo.Instance.customPictogramsLimit <= Data.customData.customPictograms.Count)
		{
			CyrorixDemo.Instance.Open("Liczba własnych piktogramów jest ograniczona w tej wersji.");
		}
		else
		{
			PopUpText.Create("Dodaj nowy piktogram", "Podaj nazwę...", null, delegate (string text)
			{
				// The pictogram is created and named before the image is chosen;
				// AddPictogramCallback removes it again if setting the image fails.
				lastInsertedID = Data.AddPictogram(containerID);
				Data.pictograms[lastInsertedID].name = text;

				ImageEditor.SetImageFromPC(Data.pictograms[lastInsertedID], AddPictogramCallback);
			}, "", 0, 200, InputField.ContentType.Standard);
		}
	}

	public void AddFromGallery()
	{
		if (CyrorixDemo.IsDemo() && CyrorixDemo.Instance.customPictogramsLimit <= Data.customData.customPictograms.Count)
		{
			CyrorixDemo.Instance.Open("Liczba własnych piktogramów jest ograniczona w tej wersji.");
		}
		else
		{
			PopUpText.Create("Dodaj nowy piktogram", "Podaj nazwę...", null, delegate (string text)
			{
				lastInsertedID = Data.AddPictogram(containerID);
				Data.pictograms[lastInsertedID].name = text;

				ImageEditor.SetImageFromGallery(Data.pictograms[lastInsertedID], AddPictogramCallback);
			}, "", 0, 200, InputField.ContentType.Standard);
		}
	}

	/// <summary>
	/// Shared by the PC, gallery and camera paths: failure removes the pictogram stored in
	/// lastInsertedID, success records a statistic; both end by closing the view.
	/// </summary>
	private void AddPictogramCallback(bool result)
	{
		if (result == false)
		{
			Data.RemovePictogram(lastInsertedID);
		}
		else
		{
            ServerStatistics.Instance.AddStatistic("pictogram_add", "");
        }

		InvokeAndDisable();
	}

	public void AddFromCamera()
	{
		if (CyrorixDemo.IsDemo() && CyrorixDemo.Instance.customPictogramsLimit <= Data.customData.customPictograms.Count)
		{
			CyrorixDemo.Instance.Open("Liczba własnych piktogramów jest ograniczona w tej wersji.");
		}
		else
		{
			PopUpText.Create("Dodaj nowy piktogram", "Podaj nazwę...", null, delegate (string text)
			{
				lastInsertedID = Data.AddPictogram(containerID);
				Data.pictograms[lastInsertedID].name = text;

				ImageEditor.SetImageFromCamera(Data.pictograms[lastInsertedID], AddPictogramCallback);
			}, "", 0, 200, InputField.ContentType.Standard);
		}
	}

	public void AddMyPictogram()
	{
		if (CyrorixDemo.IsDemo() && CyrorixDemo.Instance.customPictogramsLimit <= Data.customData.customPictograms.Count)
		{
			CyrorixDemo.Instance.Open("Liczba własnych piktogramów jest ograniczona w tej wersji.");
		}
		else
		{
			PopUpText.Create("Dodaj nowy piktogram", "Podaj nazwę...", null, delegate (string text)
			{
				// Unlike the image paths, the pictogram is saved at once and handed to the edit
				// view, which calls disableEvent when it closes.
				var id = Data.AddPictogram(containerID);
				var pictogram = Data.pictograms[id];
				pictogram.name = text;

				Data.Save();

				Disable();

				View_EditElement.Instance.EnableFromView(pictogram, delegate
				{
					if (disableEvent != null)
					{
						disableEvent.Invoke();
					}
				});

				ServerStatistics.Instance.AddStatistic("pictogram_add", text);
			}, "", 0, 200, InputField.ContentType.Standard);
		}
	}

	private void InvokeDisableMethod()
	{
		if (disableEvent != null)
		{
			disableEvent.Invoke();
		}
	}

	public void InvokeAndDisable()
	{
		InvokeDisableMethod();
		Disable();
	}

	public override void Disable()
	{
		base.Disable();
		// Clearing the return method on every close stops the left menu from calling
		// InvokeAndDisable after the view is gone.
		View_LeftMenu.Instance.SetReturnMethod(null);
	}
}
