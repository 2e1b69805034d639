/*
 * View_Passport: the passport (about the user) screen.
 */
using UnityEngine;

public class View_Passport : View
{
	private static View_Passport instance;
	public static View_Passport Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_Passport))[0] as View_Passport;
			}
			return instance;
		}
	}
}
