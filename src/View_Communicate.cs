/*
 * Stand-in for the app's View_Communicate (missing from src): the communicator screen with the
 * communication tables (CommandView), its grid of commands and its edit mode.
 */
using System.Collections.Generic;
using UnityEngine;
using PELVIREX;

public class View_Communicate : View
{
	private static View_Communicate instance;
	public static View_Communicate Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_Communicate))[0] as View_Communicate;
			}
			return instance;
		}
	}

	public bool inEditMode;
	public List<CommandPictogram> selected = new List<CommandPictogram>();
	public GridContainer container;
	public GameObject deleteDropArea;

	public void AddView(CommandView view)
	{
		throw new System.NotImplementedException();
	}

	public void EditMode()
	{
		throw new System.NotImplementedException();
	}

	public CommandView GetCurrentView()
	{
		throw new System.NotImplementedException();
	}

	public void OnCheckmarkClick(PCommand element)
	{
		throw new System.NotImplementedException();
	}

	public void Refresh()
	{
		throw new System.NotImplementedException();
	}

	public void ReplaceElements(PCommand arg1, PCommand arg2)
	{
		throw new System.NotImplementedException();
	}
}
