/*
 * Registers the device with a licence key. AcceptButton requires the rules toggle and a
 * well-formed key, then posts the key with device identifiers to the server. Code 200 stores the
 * returned user id and friend key and opens the user form. Code 300 means an existing account,
 * whose id, name and key are stored before the login view opens. Any other answer, or a failed
 * request, shows an error dialog.
 */
using System.Text.RegularExpressions;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

public class RegisterSerial : MonoBehaviour 
{
	private static RegisterSerial instance;
	public static RegisterSerial Instance 
	{
		get 
		{
			if(instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll (typeof(RegisterSerial))[0] as RegisterSerial;
			}
			return instance;
		}
	}
	public Toggle rulesToggle;
	public InputField serial;
	public void Enable()
	{
		gameObject.SetActive (true);
	}

	public void Disable()
	{
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Shows a load bar and checks once per frame until OneSignalManager.UserID is set, then stops
	/// the bar and submits.
	/// </summary>
	IEnumerator WaitingForOnesignal()
	{
		LoadBar.Run ("Inicjalizowanie");
		while (OneSignalManager.UserID == null) 
		{
			yield return null;
		}
		LoadBar.Stop (null);
		AcceptButton ();
	}

	public void AcceptButton()
	{
		Debug.Log ("Accept button");
		if (rulesToggle.isOn) 
		{
			if (CheckSerial ()) 
			{
				WWWForm form = new WWWForm ();
				form.AddField ("serial",serial.text);
				form.AddField ("unique",SystemInfo.deviceUniqueIdentifier);
				form.AddField ("model",SystemInfo.deviceModel);
				form.AddField ("deviceInfo",UserConfig.GetMyDeviceID());
				form.AddField ("onesignal","123");
				Debug.Log ("Sending form");
				ServerManager.SendForm (form, "https://www.server.example/api/get?method=CheckKeyWithUniqueCode", false, (bool success, object data) => 
					{
						Debug.Log ("Answer");
						if (success) 
						{
							ServerAnswer sa = new ServerAnswer (data.ToString ());
							// Both success codes keep the ids twice, as hidden settings entries
							// and in PlayerPrefs.
							if (sa.code == 200) 
							{
								Settings.AddInputFieldObj (new InputFieldObj ("serial", serial.text, InputFieldObj.InputFieldType.Password), "hidden");
								Settings.AddInputFieldObj (new InputFieldObj ("USER_ID", sa.data ["user_id"].str, InputFieldObj.InputFieldType.Name), "hidden");
								Settings.AddInputFieldObj (new InputFieldObj ("USER_FK", sa.data ["friend_key"].str, InputFieldObj.InputFieldType.Name), "hidden");
								PlayerPrefs.SetString ("USER_FK", sa.data ["friend_key"].str);
								PlayerPrefs.SetString ("USER_ID", sa.data ["user_id"].str);
								UserForm.Instance.Open (false);
								Disable ();
							} else if (sa.code == 300) 
							{
								// For code 300 the data is an array, and only its first entry is
								// read.
								Settings.AddInputFieldObj (new InputFieldObj ("USER_ID", sa.data [0] ["id"].str, InputFieldObj.InputFieldType.Name), "hidden");
								Settings.AddInputFieldObj (new InputFieldObj ("serial", serial.text, InputFieldObj.InputFieldType.Password), "hidden");
								Settings.AddInputFieldObj (new InputFieldObj ("name", sa.data [0] ["name"].str, InputFieldObj.InputFieldType.Name), "hidden");
								Settings.AddInputFieldObj (new InputFieldObj ("USER_FK", sa.data [0] ["friend_key"].str, InputFieldObj.InputFieldType.Name), "hidden");
								PlayerPrefs.SetString ("USER_FK", sa.data [0] ["friend_key"].str);
								PlayerPrefs.SetString ("USER_ID", sa.data [0] ["id"].str);
								Disable ();
								View_Login.Instance.Enable ();
							} else 
							{
								PELVIREX.UI.Dialogs.Information.Create ("Błąd z serwera [0]", sa.message.LangGet (), null);
							}
						} else 
						{
							PELVIREX.UI.Dialogs.Information.Create ("Błąd z serwera [1]", data.ToString (), null);
						}
					}, null);
			} else 
			{
				PELVIREX.UI.Dialogs.Information.Create ("Uwaga", "Zły format klucza", null, PELVIREX.UI.Dialogs.Information.InfoType.Warning);
			}
		} else 
		{
			PELVIREX.UI.Dialogs.Information.Create ("Uwaga", "Aby kontynuować musisz zaakceptować regulamin", null, PELVIREX.UI.Dialogs.Information.InfoType.Warning);
		}
	}

	public void ShowApplicationRules()
	{
		Application.OpenURL ("https://www.website.example/regulamin-aplikacji/");
	}

	/// <summary>
	/// Accepts two capital letters followed by three dash-separated groups of four capitals or
	/// digits, e.g. AB-12CD-EF34-GH56; lowercase fails. Any exception, such as one from a null
	/// text, is logged and the key counts as invalid.
	/// </summary>
	private bool CheckSerial()
	{
		try
		{
			if(Regex.IsMatch(serial.text,"^[A-Z]{2}-[A-Z0-9]{4}-[A-Z0-9]{4}-[A-Z0-9]{4}$"))
			{
				return true;
			}
			else 
			{
				return false;
			}
		}
		catch(System.Exception e)
		{
			Debug.Log (e.ToString());
			return false;
		}
	}
}
