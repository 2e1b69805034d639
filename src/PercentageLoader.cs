/*
 * Progress overlay that shows a message, an integer percentage and a circular fill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PercentageLoader : MonoBehaviour 
{
	public Text message;
	public Text percentage;
	public Image circle;
	private static PercentageLoader instance;
	public static PercentageLoader Instance 
	{
		get 
		{
			if(instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll (typeof(PercentageLoader))[0] as PercentageLoader;
			}
			return instance;
		}
	}

	public void  Enable()
	{
		gameObject.SetActive (true);
	}

	public void Disable()
	{
		gameObject.SetActive (false);
		circle.fillAmount = 0;
	}

	public void Actualize(string msg,int current,int all)
	{
		message.text = msg;
		// Uses integer division: current 3 of all 8 shows 37% with a fill of 0.375, and all 0
		// shows 0%. A zero current or zero total leaves the fill unchanged, and Disable resets it
		// to 0.
		percentage.text = String.Format ("{0}%",all > 0 ? (current * 100) / all : 0);
		if(current>0&&all>0)
		{
			circle.fillAmount = (float) current / all;
		}
	}

}
