/*
 * View_TaskManager: the task (schedule) screen.
 */
using UnityEngine;

public class View_TaskManager : View
{
	private static View_TaskManager instance;
	public static View_TaskManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_TaskManager))[0] as View_TaskManager;
			}
			return instance;
		}
	}

	/// <summary>The number of tasks for today: the app's data holds no task list, so none.</summary>
	public int GetTodaysTasks()
	{
		return 0;
	}
}
