/*
 * Stand-in for the app's View_TaskManager (missing from src): the task (schedule) screen.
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

	public int GetTodaysTasks()
	{
		throw new System.NotImplementedException();
	}
}
