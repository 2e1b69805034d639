/*
 * View_Book: the book screen.
 */
using UnityEngine;

/// <summary>
/// Shows and hides the book screen; Instance caches the first View_Book found among loaded objects.
/// </summary>
public class View_Book : View
{
	private static View_Book instance;
	public static View_Book Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_Book))[0] as View_Book;
			}
			return instance;
		}
	}
}
