/*
 * VersionNotification: the notes of this app version (messages, set in the scene), shown once per version
 * after entering the menu; PlayerPrefs "VersionNotification" keeps the version whose notes were shown.
 */
using System.Collections.Generic;
using PELVIREX.UI.Dialogs;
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

	public List<string> messages = new List<string>();

	public void DisplayMessages()
	{
		if (PlayerPrefs.GetString("VersionNotification") == Application.version)
			return;
		PlayerPrefs.SetString("VersionNotification", Application.version);
		foreach (string message in messages)
			Information.Create(TextTranslationModule.GetWord("Wersja") + " " + Application.version, TextTranslationModule.GetWord(message));
	}
}
