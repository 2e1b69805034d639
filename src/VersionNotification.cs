/*
 * Stand-in for the app's VersionNotification (missing from src): shows the queued version and announcement messages after entering the menu.
 */
using UnityEngine;

public class VersionNotification : MonoBehaviour
{
	private static VersionNotification instance;
	public static VersionNotification Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(VersionNotification))[0] as VersionNotification;
			}
			return instance;
		}
	}

	public void DisplayMessages()
	{
		throw new System.NotImplementedException();
	}
}
