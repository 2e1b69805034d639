/*
 * Runs application start-up and sign-in. Start waits one frame, shows the load bar and calls
 * Enable. In the demo, Enable sets up a demo user; in the full version it may first offer a
 * one-time backup import, then EnableContinue checks the stored serial, name and USER_ID. Every
 * route that yields a user ends in the AppSync coroutine, while a missing or unreadable serial,
 * name or USER_ID opens RegisterSerial. LoginButton sends a login request whose callback also ends
 * in AppSync, or falls back to the stored ID when the request fails. AppSyncResult then opens the
 * menu, sends usage statistics and, outside the demo, starts the messenger and transfer display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PELVIREX.UI.Dialogs;
using System;
using PELVIREX;
using UnityEngine.UI;
using System.Linq;

public class View_Login : View
{
	/// <summary>
	/// Set by the import prompt so it is offered at most once per run, even if Enable is called
	/// again before the scene reloads.
	/// </summary>
	public static bool demoLoadAsked;
	/// <summary>
	/// True from Start until AppSyncResult succeeds; a failed start leaves it true until the scene
	/// reloads.
	/// </summary>
	public static bool loading;
	public Button loginBtn;
	public Button exitBtn;
	public InputField userID;

	private static View_Login instance;
	public static View_Login Instance
	{
		get
		{
			if (View_Login.instance == null)
			{
				// FindObjectsOfTypeAll also finds inactive objects, so the view is found while
				// hidden; with no instance loaded, indexing [0] throws. The result is cached in
				// the static field.
				View_Login.instance = (Resources.FindObjectsOfTypeAll(typeof(View_Login))[0] as View_Login);
			}
			return View_Login.instance;
		}
	}

	private IEnumerator Start()
	{
		View_Login.loading = true;
		// Waits one frame so other objects can finish their own start-up before modules are
		// initialised.
		yield return null;

		LoadBar.Run("Uruchamianie aplikacji");
		Enable();
	}

	public override void Enable()
	{
		base.Enable();
		// Modules are initialised before the demo or full-version check, since both branches go on
		// to use settings and user data.
		ModuleConfig.Instance.InitilizeModules();

		if (CyrorixDemo.IsDemo())
		{
			// The demo always runs as user -1 with an empty friend key and never reads the stored
			// USER_ID.
			UserConfig.USER_ID = -1;
			var inputFieldObj = Settings.GetInputFieldObj("name");
			if (inputFieldObj == null)
			{
				// With no saved name, a hidden "name" field is created with the default demo name;
				// otherwise the saved value is written back as a hidden Name field.
				Settings.AddInputFieldObj(new InputFieldObj("name", "Demo User", InputFieldObj.InputFieldType.Name), "hidden", true, -1);
				UserConfig.USER_NAME = "Demo User";
			}
			else
			{
				UserConfig.USER_NAME = inputFieldObj.value;
				Settings.AddInputFieldObj(new InputFieldObj("name", inputFieldObj.value, InputFieldObj.InputFieldType.Name), "hidden", true, -1);
			}

			UserConfig.USER_FRIEND_KEY = "";

			StartCoroutine(AppSync());
		}
		else
		{
			// The import is offered only when this run has not asked yet, no DemoImported
			// preference exists and the backup folder exists.
			if(!demoLoadAsked && !PlayerPrefs.HasKey("DemoImported") && System.IO.Directory.Exists(View_Backups.self.BackupPath))
			{
				System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(View_Backups.self.BackupPath);
				System.IO.FileInfo[] fis = di.GetFiles();

				// Only the first file the directory lists is checked, and only an ".arch" or
				// ".gzip" extension triggers the prompt.
				if(fis.Length > 0 && (fis[0].Extension == ".arch" || fis[0].Extension == ".gzip"))
				{
					demoLoadAsked = true;
					// The first callback asks a follow-up question and continues start-up; the
					// second callback loads the backup file.
					PopUpYesNo.Create("Czy wykonać import danych z wersji demonstracyjnej? Wymagany jest klucz.", delegate
					{
						PopUpYesNo.Create("Nie pytać ponownie?", delegate
						{
							EnableContinue();
						}, delegate
						{
							// Storing 0 still creates the DemoImported key, so HasKey stops the
							// prompt from appearing in later runs; the first callback leaves the
							// key absent, so the question comes back.
							PlayerPrefs.SetInt("DemoImported", 0);
							EnableContinue();
						});
					}, delegate
					{
						// On success the key is set to 1; the scene reloads whether or not the
						// load worked, so start-up begins again with the imported data.
						View_Backups.self.Load(fis[0].FullName, delegate (bool success)
						{
							if (success)
								PlayerPrefs.SetInt("DemoImported", 1);
							Config_CYRORIX.ReloadScene();
						});
					});
					// Returns so that start-up pauses until the dialog answer either continues it
					// or reloads the scene.
					return;
				}
			}

			EnableContinue();
		}
	}

	private void EnableContinue()
	{
		var inputFieldObj = Settings.GetInputFieldObj("serial");
		if (inputFieldObj == null)
		{
			// With no stored serial the app cannot start, so the load bar stops and serial
			// registration opens.
			Disable();
			LoadBar.Stop();
			RegisterSerial.Instance.Enable();
		}
		else
		{
			// A serial stored under another field type is saved again with the same value as a
			// hidden Password field, so later runs find it already converted.
			if(inputFieldObj.inputFieldType != InputFieldObj.InputFieldType.Password)
			{
				var val = inputFieldObj.GetValue();
				Settings.AddInputFieldObj(new InputFieldObj("serial", val, InputFieldObj.InputFieldType.Password), "hidden", true, -1);
			}

			if (Settings.GetInputFieldObj("name") != null)
			{
				// USER_ID must exist and parse as an int; a missing key, for example "abc", or an
				// empty value all lead to registration.
				if (!PlayerPrefs.HasKey("USER_ID"))
				{
					DisableAndGoToRegister();
				}
				else
				{
					int id = -1;
					try
					{
						id = int.Parse(PlayerPrefs.GetString("USER_ID"));
					}
					catch (Exception)
					{
						DisableAndGoToRegister();
						return;
					}


					// The user name comes from the settings field and the friend key from
					// PlayerPrefs; no server request is made on this path.
					UserConfig.USER_ID = id;
					UserConfig.USER_NAME = Settings.GetInputFieldObj("name").value;
					UserConfig.USER_FRIEND_KEY = PlayerPrefs.GetString("USER_FK");

                    StartCoroutine(AppSync());
                }
			}
			else
			{
				DisableAndGoToRegister();
			}
		}
	}

	private void DisableAndGoToRegister()
	{
		Disable();
		LoadBar.Stop();
		RegisterSerial.Instance.Enable();
	}

	/// <summary>
	/// Asks for a login, disables both buttons while the request runs, and sends the text as the
	/// "login" field; LoginCallback turns the buttons back on.
	/// </summary>
	public void LoginButton()
	{
		PopUpText.Create("Podaj login", "Login...", null, delegate (string text)
		{
			loginBtn.interactable = false;
			exitBtn.interactable = false;

			ServerManager.SendField("login", text,
				"http://server.example/api/get?method=GetMyInfo", false, LoginCallback);
		}, myLogin, 0, 50, InputField.ContentType.Standard);
	}

	string myLogin = "";

	public void LoginCallback(bool success, object response)
	{
		if (success)
		{
			JSONObject answer = new JSONObject(response.ToString());
			// Only Code 200 counts as a login; any other code shows the server's Message text and
			// leaves the user on this screen.
			if (answer["Code"].i == 200)
			{
				// The id arrives as a string inside Data and is parsed with int.Parse, so a
				// non-numeric id throws here.
				UserConfig.USER_ID = int.Parse(answer.GetField("Data")["id"].str);
				UserConfig.USER_NAME = answer.GetField("Data")["name"].str;
				UserConfig.USER_FRIEND_KEY = answer.GetField("Data")["friend_key"].str;
				FastInfo.Create("Witaj " + answer.GetField("Data")["name"].str, Color.white, 1, null);
				StartCoroutine(AppSync());
			}
			else
			{
				PELVIREX.UI.Dialogs.Information.Create("Błąd bazy!", answer["Message"].str, null, PELVIREX.UI.Dialogs.Information.InfoType.Info);
			}
		}
		else if (int.TryParse(PlayerPrefs.GetString("USER_ID"), out int storedID))
		{
			// When the request fails but a numeric USER_ID is stored, start-up goes on with that
			// ID, placeholder login and name values and the stored friend key. With nothing usable
			// stored, only the buttons are turned back on.
			UserConfig.USER_ID = storedID;
			UserConfig.USER_LOGIN = "LOGIN";
			UserConfig.USER_NAME = "NAME";
			UserConfig.USER_FRIEND_KEY = PlayerPrefs.GetString("USER_FK");
			StartCoroutine(AppSync());
		}

		// Runs on every path, including after AppSync has started.
		loginBtn.interactable = true;
		exitBtn.interactable = true;
	}

	private IEnumerator AppSync()
	{
		// Language is set before the one-frame wait, so the next frame already uses the new
		// language.
		SetAutoLanguage();
		yield return null;

		userID.text = "ID:" + SystemInfo.deviceUniqueIdentifier;
		// Data.AppStart receives AppSyncResult as its callback; this view is disabled right after
		// the call, without waiting for the result.
		Data.AppStart(AppSyncResult);

		Disable();
	}

	private void SetAutoLanguage()
	{
		// The demo keeps its current language; the full version takes it from the first two
		// characters of the serial.
		if (!CyrorixDemo.IsDemo())
		{
			string id = "EN";
			if (Settings.GetInputFieldObj("serial") != null)
			{
				var val = Settings.GetInputFieldObj("serial").GetValue();
				// Only serials longer than two characters give a prefix: "PLX" gives "PL", while
				// "PL" alone stays "EN".
				if (val.Length > 2)
				{
					id = val.Substring(0, 2);
				}
			}

			// An unlisted prefix sets no language, but ChangeLanguage below still runs with the
			// language already set.
			switch (id)
			{
				case "PL": Lang.SetLanguage("Polish"); break;
				case "EN": Lang.SetLanguage("English"); break;
				case "DE": Lang.SetLanguage("German"); break;
				case "MK": Lang.SetLanguage("Macedonian"); break;
				case "CZ": Lang.SetLanguage("Czech"); break;
				case "PT": Lang.SetLanguage("Portuguese"); break;
				case "FR": Lang.SetLanguage("French"); break;
			}
			TextTranslationModule.ChangeLanguage();
		}
	}

	public void AppSyncResult(bool result)
	{
		if (result)
		{
			// AppSyncResult calls Disable again and then opens the menu.
			Disable();
			CyrorixDemo.Instance.Enable();

			View_Menu.Instance.Enable();

			VersionNotification.Instance.DisplayMessages();

			// The start statistic records the custom pictogram count, demo or full version, and a
			// device description.
			JSONObject info = new JSONObject();
			info.AddField("customPictograms", Data.customData.customPictograms.Count);
			info.AddField("applicationType", CyrorixDemo.IsDemo() ? "demo" : "full");
			
			string device = "";
			device = "Model: " + SystemInfo.deviceModel + ";  ";
			device += "Name: " + SystemInfo.deviceName + ";  ";
			device += "Type: " + SystemInfo.deviceType.ToString() + ";  ";
			device += "Identifier: " + SystemInfo.deviceUniqueIdentifier + ";  ";
			device += "Video memory: " + SystemInfo.graphicsMemorySize + ";  ";
			device += "System: " + SystemInfo.operatingSystem + ";  ";
			device += "Proccesor: " + SystemInfo.processorType + ";  ";
			device += "RAM: " + SystemInfo.systemMemorySize + ";  ";
			device += "Version: " + Application.version + ";  ";

			info.AddField("device", device);

			ServerStatistics.Instance.AddStatistic("application_start", info);

			// Each of the three lists is sent only when its count differs from the one stored
			// after the last successful send. For example, with "customList" stored as 3 and 4
			// custom pictograms now, the names are sent again; the count is stored only in the
			// success callback, so a failed send is repeated at the next start.
			if(!PlayerPrefs.HasKey("customList") || (PlayerPrefs.HasKey("customList") && PlayerPrefs.GetInt("customList") != Data.customData.customPictograms.Count))
			{
				JSONObject list = new JSONObject();

				foreach (var item in Data.customData.customPictograms.Values)
				{
					list.Add(item.GetName());
				}

                ServerStatistics.Instance.SendInstantStatistics("customList", list, delegate ()
				{
					PlayerPrefs.SetInt("customList", Data.customData.customPictograms.Count);
				});
			}

			// The count is captured once so the value stored on success matches the list that was
			// sent.
			int viewsCount = Data.GetViewsIDs().Count;
			if (!PlayerPrefs.HasKey("books") || (PlayerPrefs.HasKey("books") && PlayerPrefs.GetInt("books") != viewsCount))
			{
				JSONObject list = new JSONObject();

				foreach (var item in Data.GetViewsIDs())
				{
					list.Add(item);
				}

                ServerStatistics.Instance.SendInstantStatistics("books", list, delegate ()
				{
					PlayerPrefs.SetInt("books", viewsCount);
				});
			}

			var tables = UserConfig.GetCommunicationTables();
			if (!PlayerPrefs.HasKey("tables") || (PlayerPrefs.HasKey("tables") && PlayerPrefs.GetInt("tables") != tables.Count))
			{
				JSONObject list = new JSONObject();

				foreach (var item in tables)
				{
					list.Add(item.name);
				}

                ServerStatistics.Instance.SendInstantStatistics("tables", list, delegate ()
				{
					PlayerPrefs.SetInt("tables", tables.Count);
				});
			}

            // Cleared only on a successful start; the failure branch shows an error and reloads
            // the scene.
            loading = false;

            if (!CyrorixDemo.IsDemo())
            {
                MessangerService.Instance.Enable();
                // The default progress stream and both status methods all go to the same
                // DownloadUploadStatus. The two status lambdas differ only in the flag passed to
                // SetImage before the progress is shown.
                ServerManager.self.defaultProgSMStream = DownloadUploadStatus.Instance.Actualize;

                ServerManager.SetStatusMethods((float progress) =>
                {
                    DownloadUploadStatus.Instance.SetImage(true);
                    DownloadUploadStatus.Instance.Actualize(progress);
                }
                ,
                (float progress) =>
                {
                    DownloadUploadStatus.Instance.SetImage(false);
                    DownloadUploadStatus.Instance.Actualize(progress);
                });
            }
		}
		else
		{
			PELVIREX.UI.Dialogs.Information.Create("Błąd", "Błąd ładowania aplikacji. Aplikacja uruchomi się ponownie.", Config_CYRORIX.ReloadScene);
		}
	}
}
