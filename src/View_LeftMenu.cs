/*
 * View_LeftMenu: the side menu with the back button
 * (SetReturnMethod), the help button and the new-version button; GetCurrentView is the view shown beside it.
 */
using UnityEngine;
using PELVIREX;

public class View_LeftMenu : View
{
	private static View_LeftMenu instance;
	public static View_LeftMenu Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_LeftMenu))[0] as View_LeftMenu;
			}
			return instance;
		}
	}

	public GameObject newVersionButton;
	public GameObject wideMenu;

	VoidMethod returnMethod;

	public View GetCurrentView()
	{
		foreach (View v in Resources.FindObjectsOfTypeAll(typeof(View)))
		{
			if (v != this && v.gameObject.activeInHierarchy)
			{
				return v;
			}
		}
		return null;
	}

	public void SetReturnMethod(VoidMethod method)
	{
		returnMethod = method;
	}

	/// <summary>The back button: runs the return method set by the open part, else closes the current view for the menu.</summary>
	public void Back()
	{
		VoidMethod m = returnMethod;
		returnMethod = null;
		View v = GetCurrentView();
		if (m != null)
			m();
		else if (v != null && v != View_Menu.Instance && v != View_Login.Instance)
		{
			v.Disable();
			View_Menu.Instance.Enable();
		}
	}

	/// <summary>The help button: the help pop-up with the current view's chapters, when it has any.</summary>
	public void Help()
	{
		View v = GetCurrentView();
		TutorialList l = v != null ? v.GetComponent<TutorialList>() : null;
		if (l != null)
			Tutorial_PopUp.Instance.Enable(l.viewTutorial);
	}

	public void DisableWideMenu()
	{
		wideMenu.SetActive(false);
	}
}
