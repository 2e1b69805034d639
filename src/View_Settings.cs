/*
 * Stand-in for the app's View_Settings (missing from src): the settings screen.
 */
using UnityEngine;

public class View_Settings : View
{
	private static View_Settings instance;
	public static View_Settings Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_Settings))[0] as View_Settings;
			}
			return instance;
		}
	}
}
