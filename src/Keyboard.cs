/*
 * Stand-in for the app's Keyboard (missing from src): the key grid inside KeyboardCyrorix, built row by row (NewLine, NewKey); a key press goes to the listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Keyboard : MonoBehaviour
{
	private static Keyboard instance;
	public static Keyboard Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(Keyboard))[0] as Keyboard;
			}
			return instance;
		}
	}

	public UnityAction OnInit;

	UnityAction<string> listener;

	public void SetListener(UnityAction<string> listener)
	{
		this.listener = listener;
	}

	public void Clear()
	{
		throw new System.NotImplementedException();
	}

	public List<GameObject> GetKeys()
	{
		throw new System.NotImplementedException();
	}

	public void NewLine()
	{
		throw new System.NotImplementedException();
	}

	public void NewKey(string key, float size = 1, Sprite icon = null, bool arg4 = true, string[] alternatives = null)
	{
		throw new System.NotImplementedException();
	}

	public void NewKey(string key, float size, Sprite icon, Color color)
	{
		throw new System.NotImplementedException();
	}
}
