/*
 * The communicator screen: the grid of communication tables (CommandView, kept in
 * persistentDataPath/CommunicationTables as a JSON array) and, for the open table, the grid of its command
 * tiles (PCommand). A tap reads the command aloud; edit mode selects commands; a command dropped on another
 * swaps with it, one dropped on the delete area goes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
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
	public GridContainer tablesContainer;
	public GameObject deleteDropArea;
	public Text title;

	List<CommandView> tables;
	CommandView current;

	/// <summary>The user's tables, read from the file on first use.</summary>
	public List<CommandView> Tables
	{
		get
		{
			if (tables == null)
				tables = UserConfig.GetCommunicationTables();
			return tables;
		}
	}

	public void SaveTables()
	{
		JSONObject json = new JSONObject();
		json.type = JSONObject.Type.ARRAY;
		json.list = new List<JSONObject>();
		foreach (CommandView view in Tables)
			json.list.Add(view.GetJson());
		IO.SaveToFile(Path.Combine(Application.persistentDataPath, "CommunicationTables"), json.ToString());
	}

	public override void Enable()
	{
		base.Enable();
		current = null;
		container.gameObject.SetActive(false);
		tablesContainer.gameObject.SetActive(true);
		tablesContainer.Init("communicationTables", delegate { return Tables.Cast<object>().ToList(); }, 0, 4, 2, GridContainer.SpacingSize.medium, OpenTable);
		Refresh();
	}

	public override void Disable()
	{
		inEditMode = false;
		selected.Clear();
		base.Disable();
	}

	public void OpenTable(object view)
	{
		current = view as CommandView;
		tablesContainer.gameObject.SetActive(false);
		container.gameObject.SetActive(true);
		container.Init("communicate", delegate { return current.commands.Cast<object>().ToList(); }, 0, 5, 3, GridContainer.SpacingSize.small, OnCommandClick);
		Refresh();
	}

	void OnCommandClick(object o)
	{
		SpeakerController.Read(((CommandPictogram)o).command, true);
	}

	/// <summary>Adds a table (an imported package's) to the user's tables and saves them.</summary>
	public void AddView(CommandView view)
	{
		Tables.Add(view);
		SaveTables();
	}

	public void EditMode()
	{
		inEditMode = true;
		container.Refresh();
	}

	public CommandView GetCurrentView()
	{
		return current;
	}

	public void OnCheckmarkClick(PCommand element)
	{
		CommandPictogram command = (CommandPictogram)element.myObject;
		if (!selected.Remove(command))
			selected.Add(command);
		inEditMode = selected.Count > 0;
		container.Refresh();
	}

	public void Refresh()
	{
		title.text = current != null ? current.name : "";
	}

	/// <summary>Swaps the two commands in the open table and saves; nothing when the drop was not on a command.</summary>
	public void ReplaceElements(PCommand target, PCommand dragged)
	{
		if (target == null || dragged == null)
			return;
		List<CommandPictogram> commands = current.commands;
		int a = commands.IndexOf((CommandPictogram)target.myObject), b = commands.IndexOf((CommandPictogram)dragged.myObject);
		commands[a] = (CommandPictogram)dragged.myObject;
		commands[b] = (CommandPictogram)target.myObject;
		SaveTables();
	}

	public void RemoveCommand(PCommand element)
	{
		CommandPictogram command = (CommandPictogram)element.myObject;
		current.commands.Remove(command);
		selected.Remove(command);
		SaveTables();
	}
}
