/*
 * Stand-in for the app's View_Main (missing from src): the sentence-maker screen, its edit mode
 * with the selected references, and the sentence bar.
 */
using System.Collections.Generic;
using UnityEngine;

public class View_Main : View
{
	private static View_Main instance;
	public static View_Main Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_Main))[0] as View_Main;
			}
			return instance;
		}
	}

	public bool inEditMode;
	public List<int> selectedReferences = new List<int>();
	public SentenceBar sentenceBar;

	public void OnCheckmarkClick(View_MainElement element)
	{
		throw new System.NotImplementedException();
	}
}
