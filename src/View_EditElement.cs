/*
 * Stand-in for the app's View_EditElement (missing from src): the pictogram editor screen.
 */
using UnityEngine;
using PELVIREX;

public class View_EditElement : View
{
	private static View_EditElement instance;
	public static View_EditElement Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_EditElement))[0] as View_EditElement;
			}
			return instance;
		}
	}

	public GameObject listVerticalPrefab;

	public void EnableFromView(Pictogram pictogram, VoidMethod onClose)
	{
		throw new System.NotImplementedException();
	}
}
