/*
 * UserForm: the panel that asks a newly registered user for a name (after a code-200 registration). Accept
 * keeps it as the hidden setting "name", closes the panel and resumes the start in View_Login.
 */
using PELVIREX;
using UnityEngine;
using UnityEngine.UI;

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

	public InputField userName;

	public void Open(bool cancellable)
	{
		gameObject.SetActive(true);
	}

	public void Accept()
	{
		Settings.AddInputFieldObj(new InputFieldObj("name", userName.text, InputFieldObj.InputFieldType.Name), "hidden");
		UserConfig.USER_NAME = userName.text;
		gameObject.SetActive(false);
		View_Login.Instance.Enable();
	}
}
