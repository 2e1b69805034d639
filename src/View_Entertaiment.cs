/*
 * Stand-in for the app's View_Entertaiment (missing from src): the entertainment (mini-games) screen.
 */
using UnityEngine;

public class View_Entertaiment : View
{
	private static View_Entertaiment instance;
	public static View_Entertaiment Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_Entertaiment))[0] as View_Entertaiment;
			}
			return instance;
		}
	}
}
