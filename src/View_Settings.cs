/*
 * The settings screen: the category buttons and panels that Settings builds into it, with OK (keep the
 * changes) and Cancel (put every row back); both return to the menu.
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

	public void OK()
	{
		Settings.self.OK();
		Back();
	}

	public void Cancel()
	{
		Settings.self.Cancel();
		Back();
	}

	void Back()
	{
		Disable();
		View_Menu.Instance.Enable();
	}
}
