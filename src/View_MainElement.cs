/*
 * A pictogram tile on the main screen. Init builds the tile from a pictogram or a reference, marks
 * tiles that have children, and in edit mode shows the selection and hidden state. Outside edit
 * mode, hidden tiles are not shown. Holding the tile for more than half a second opens the
 * enlarged single-element view.
 */
using PELVIREX.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Piktogram wyświetlany na głównym ekranie aplikacji.
/// </summary>
public class View_MainElement : GridElement
{
	/// <summary>
	/// Obrazek do ukrywania nieuźywanych piktogramów
	/// </summary>
	public Image invisible_image;

	/// <summary>
	/// Czas wciśnięcia przycisku.
	/// </summary>
	public float timer;

	/// <summary>
	/// Inicjowanie wyświetlania piktogramu na głównym ekranie.
	/// </summary>
	/// <param name="ob">Element do załadowania</param>
	public void Init(object ob, PELVIREX.GridContainer container, PELVIREX.ObjectMethod onClick)
	{
		#region start
		// The component starts disabled so Update, which measures the long press, runs only
		// between OnPointerDown and OnPointerUp.
		this.enabled = false;

		IPictogramElement elem = ob as IPictogramElement;

		PictogramReference reference = elem as PictogramReference;
		if (reference != null)
		{
			if (!reference.visible && !View_Main.Instance.inEditMode)
			{
				// Must be set before Initialize so that hidden references outside edit mode skip
				// component setup.
				avoidComponentsInitialization = true;
			}
		}

		Initialize(ob, container, onClick);

		// Pictograms are looked up in Data.pictograms and references in the current view. The
		// shadow is enabled when the element has at least one child.
		if ((elem.IsPictogram() && Data.pictograms[elem.GetPictogramID()].Children.Count > 0) ||
			 (!elem.IsPictogram() && Data.GetCurrentView().references[elem.GetReferenceID()].Children.Count > 0))
		{
			var shadow = this.GetComponent<Shadow>();
			if (shadow != null)
			{
				shadow.enabled = true;
			}
		}
		#endregion


		SelectMode(View_Main.Instance.inEditMode);
		if (View_Main.Instance.inEditMode)
		{
			if (View_Main.Instance.selectedReferences.Contains(elem.GetReferenceID()))
			{
				Mark();
			}

			// In edit mode a hidden reference stays visible with the invisible_image overlay so it
			// can still be chosen.
			if (preference != null && preference.visible == false)
			{
				invisible_image.gameObject.SetActive(true);
			}
		}
		else
		{
			if (preference != null && preference.visible == false)
			{
				DisableDisplaying();
			}
		}
		
		// Each Init adds a new Button to checkPlace, whose click reports this tile to View_Main.
		checkPlace.gameObject.AddComponent<Button>().onClick.AddListener(delegate
		{
			View_Main.Instance.OnCheckmarkClick(this);
		});
	}

	private void Update()
	{
		timer += Time.deltaTime;
		// After 0.5 s of holding, the enlarged view opens and OnPointerUp stops the timer, so one
		// press opens it only once.
		if (timer > 0.5f)
		{
			View_OneElement.Enable(pictogram);
			OnPointerUp();
		}
	}

	public void OnPointerUp()
	{
		this.enabled = false;
		timer = 0;
	}

	public void OnPointerDown()
	{
		timer = 0;
		this.enabled = true;
	}
}
