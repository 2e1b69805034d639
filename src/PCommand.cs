/*
 * A tile for one command pictogram in the communication grid. Holding it for pressTime seconds
 * without dragging runs an action through AuthorizedEntry.Knock that selects the command and
 * enters edit mode; pointer up or a drag start cancels the hold. As a movable element it swaps
 * places with the tile it is dropped on, and the delete drop area shows while it is dragged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using PELVIREX;

public class PCommand : GridElement, IGridElement, IMovable, IPointerEnterHandler, IPointerExitHandler,IPointerDownHandler,IPointerUpHandler, IBeginDragHandler 
{
	public Image microphoneIcon;
	public Image fillImage;
	public bool respectEditMode = true;

	private int shiftID = 5;
	private CommandPictogram myCommand;
	/// <summary>
	/// Hold duration in seconds before the long press fires.
	/// </summary>
	private float pressTime = 0.5f;
	private bool pressing = false;
	private float pressTimer = 0f;

	public void OnBeginDrag(PointerEventData ped)
	{
		pressTimer = 0f;
		pressing = false;
	}

	public void OnPointerDown(PointerEventData ped)
	{
		pressTimer = 0f;
		pressing = true;
	}

	public void OnPointerUp(PointerEventData ped)
	{
		pressTimer = 0f;
		pressing = false;
	}

	public override int GetID()
	{
		// Position of this command in the current view's command list, or -1 if it is not in that
		// list.
		return View_Communicate.Instance.GetCurrentView().commands.IndexOf(myCommand);
	}

	void Update()
	{
		if (pressing) 
		{
			// Example: at 60 frames per second the timer passes 0.5 after about 30 frames. It is
			// then reset, so one hold fires only once.
			pressTimer += Time.deltaTime;
			if (pressTimer >= pressTime) 
			{
				AuthorizedEntry.Knock (new UnityAction(() => 
					{
						View_Communicate.Instance.selected.Add(myCommand);
						View_Communicate.Instance.EditMode();
					}));
				pressTimer = 0f;
				pressing = false;
			}
		}
	}

	public void OnPointerEnter(PointerEventData ped)
	{
		// Entering or leaving the tile resets its fill indicator to empty.
		fillImage.fillAmount = 0f;
	}

	public void OnPointerExit(PointerEventData ped)
	{
		fillImage.fillAmount = 0f;
	}

	public void Init(object ob,GridContainer container,ObjectMethod onClick)
	{
		respectHierarchy = false;
		Initialize (ob,container,onClick);
		myCommand = ob as CommandPictogram;
		// The microphone icon shows only when an audio path is set and that file exists.
		if (!string.IsNullOrEmpty (myCommand.audioPath) && System.IO.File.Exists (myCommand.audioPath)) 
		{
			microphoneIcon.enabled = true;
		}
		text.text = GetStringWithDisplayType (myCommand.command);
		// In edit mode the tile shows whether this command is already selected.
		if (respectEditMode) 
		{
			SelectMode (View_Communicate.Instance.inEditMode);
			if (View_Communicate.Instance.inEditMode && View_Communicate.Instance.selected.Contains (myCommand))
			{
				Mark ();
			}
		}

		// The checkmark gets a button that passes this tile to the view's checkmark handler.
		checkPlace.gameObject.AddComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => {
			View_Communicate.Instance.OnCheckmarkClick(this);
		});
	}

	public void OnHover (GameObject target)
	{
		//NOTHING
	}

	public void OnHoverStart (GameObject target)
	{
		//NOTHING
	}

	public void OnHoverEnd (GameObject target)
	{
		//NOTHING
	}

	public void OnDrop (GameObject target)
	{
		PCommand targetPic = target.GetComponent<PCommand> ();
		PCommand myPic = gameObject.GetComponent<PCommand> ();
		View_Communicate.Instance.ReplaceElements (targetPic,myPic);
	}


	public void OnStart ()
	{
		// Protects the dragged tile in the container during the drag; OnEnd refreshes both the
		// container and the view afterwards.
		View_Communicate.Instance.container.ProtectElement (this);
		View_Communicate.Instance.deleteDropArea.SetActive (true);
	}

	public void OnEnd ()
	{
		View_Communicate.Instance.deleteDropArea.SetActive (false);
		View_Communicate.Instance.container.Refresh ();
		View_Communicate.Instance.Refresh ();
	}

	public bool IsInteractable ()
	{
		return true;
	}

	public int GetShiftID ()
	{
		return shiftID;
	}
}
