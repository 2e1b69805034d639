/*
 * Stand-in for the app's UserForm (missing from src): the panel that asks a newly registered user for a name.
 */
using UnityEngine;

public class UserForm : MonoBehaviour
{
	private static UserForm instance;
	public static UserForm Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(UserForm))[0] as UserForm;
			}
			return instance;
		}
	}

	public void Open(bool arg1)
	{
		throw new System.NotImplementedException();
	}
}
