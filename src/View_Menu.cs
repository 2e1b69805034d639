/*
 * The main menu. Enable resets to the main panel, fills in the user name, today's task count and
 * the avatar, then shows the keyboard button. Disable undoes the avatar and button and clears the
 * left menu's return method. Swipes and arrow keys switch between the two menu panels, and each
 * navigation method disables the menu before enabling its target view.
 */
using PELVIREX;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX.UI.Dialogs;

/// <summary>
/// Menu główne aplikacji.
/// </summary>
public class View_Menu : View
{
	/// <summary>
	/// Poziom gry Puzzle.
	/// </summary>
	int puzzleLevel;

	public Text taskCount;
	public Text loginAs;
	public Image avatar;
	public GameObject keyboardButton;

	private static View_Menu instance;

	/// <summary>
	/// Touch position where the current swipe began, compared with the position where it ends.
	/// </summary>
	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;

	public RectTransform mainPanel;
	public RectTransform secondPanel;

	public static View_Menu Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (Resources.FindObjectsOfTypeAll(typeof(View_Menu))[0] as View_Menu);
			}
			return instance;
		}
	}

	/// <summary>
	/// Załadowanie awataru.
	/// </summary>
	public void LoadAvatar()
	{
		// Loads only when the avatar file exists and no sprite is set, so repeated Enable calls do
		// not load it again; ClearAvatar in Disable makes the next Enable reload it.
		if (File.Exists(UserConfig.avatarPath + UserConfig.USER_ID + ".png") && avatar.sprite == null)
		{
			avatar.enabled = true;
			IO.AddRequest(UserConfig.avatarPath + UserConfig.USER_ID + ".png", delegate (byte[] bytes, object o)
			{
				// The 100x100 size is a placeholder; LoadImage resizes the texture to the image
				// file.
				Texture2D texture = new Texture2D(100, 100);
				texture.LoadImage(bytes);
				avatar.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			});
		}
	}

	private void Update()
	{
		Swipe();
		// Arrow keys do the same as swipes: left shows the main panel and right shows the second
		// panel.
		if (Input.GetKey(KeyCode.LeftArrow) && secondPanel.gameObject.activeInHierarchy)
		{
			mainPanel.gameObject.SetActive(true);
			secondPanel.gameObject.SetActive(false);
		}
		else if (Input.GetKey(KeyCode.RightArrow) && mainPanel.gameObject.activeInHierarchy)
		{
			mainPanel.gameObject.SetActive(false);
			secondPanel.gameObject.SetActive(true);
		}
	}

	public void Swipe()
	{
		if (Input.touches.Length > 0)
		{
			// Only the first touch is tracked; its start and end positions define the swipe.
			Touch t = Input.GetTouch(0);

			if (t.phase == TouchPhase.Began)
			{
				firstPressPos = new Vector2(t.position.x, t.position.y);
			}
			if (t.phase == TouchPhase.Ended)
			{
				secondPressPos = new Vector2(t.position.x, t.position.y);
				currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

				// A horizontal move shorter than 10% of the screen width is ignored: on a 1080 px
				// wide screen, a 90 px move gives about 8.3 and is dropped.
				if(Mathf.Abs(currentSwipe.x) / Screen.width * 100 < 10)
				{
					return;
				}

				// After normalising, y between -0.5 and 0.5 keeps only swipes within 30 degrees of
				// horizontal.
				currentSwipe.Normalize();

				// A left swipe shows the second panel and a right swipe returns to the main panel;
				// each needs the panel it leaves to be active.
				if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f && mainPanel.gameObject.activeInHierarchy)
				{
					mainPanel.gameObject.SetActive(false);
					secondPanel.gameObject.SetActive(true);
				}
				if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f && secondPanel.gameObject.activeInHierarchy)
				{
					mainPanel.gameObject.SetActive(true);
					secondPanel.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Przejście na ekran paszportu.
	/// </summary>
	public void GoToPassport()
	{
		Disable();
		View_Passport.Instance.Enable();
	}

	/// <summary>
	/// Przejście na ekran zasobów.
	/// </summary>
	public void GoToResources()
	{
		Disable();
		View_Resources.Instance.Enable();
	}

	/// <summary>
	/// Usunięcie załadowanego awataru.
	/// </summary>
	void ClearAvatar()
	{
		if (avatar.sprite != null)
		{
			if (avatar.sprite.texture != null)
			{
				// The texture is destroyed before the sprite, since destroying a sprite does not
				// free its texture; sprite and texture were both created in LoadAvatar.
				Destroy(avatar.sprite.texture);
			}
			Destroy(avatar.sprite);
			avatar.sprite = null;
			avatar.enabled = false;
		}
	}

	/// <summary>
	/// Przejście na ekran z wirtualną klawiaturą.
	/// </summary>
	public void ShowKeyboard()
	{
		// Acts as a toggle: it creates a keyboard when none is open and otherwise cancels the open
		// one.
		if (MyKeyboard.currentKeyboard == null)
		{
			MyKeyboard.Create("");
		}
		else
		{
			MyKeyboard.currentKeyboard.Cancel();
		}
	}

	public override void Disable()
	{
		base.Disable();
		ClearAvatar();
		keyboardButton.SetActive(false);
		View_LeftMenu.Instance.SetReturnMethod(null); // the keyboard's return to the menu ends with the menu
	}

	/// <summary>
	/// Przejście na panel rozrywek
	/// </summary>
	public void GoToEnterteinment()
	{
		Disable();
		View_Entertaiment.Instance.Enable();
	}

	/// <summary>
	/// Przejście na ekran listy zadań.
	/// </summary>
	public void ShowTasks()
	{
		Disable();
		View_TaskManager.Instance.Enable();
	}

	/// <summary>
	/// Przejście na ekran książek.
	/// </summary>
	public void ShowBook()
	{
		Disable();
		View_Book.Instance.Enable();
	}

	void NewSuggestionsCallback(object o)
	{
		Enable();
	}

	/// <summary>
	/// Przejście na ekran tworzenia wypowiedzi w druku dużym.
	/// </summary>
	public void SentenceMaker()
	{
		Disable();
		View_Main.Instance.Enable();
	}

	public override void Enable()
	{
		// Enable returns to the main panel only when the menu is already active and the second
		// panel is showing.
		if (gameObject.activeInHierarchy && secondPanel.gameObject.activeInHierarchy)
		{
			secondPanel.gameObject.SetActive(false);
			mainPanel.gameObject.SetActive(true);
		}

		base.Enable();

		// In the demo, the low-quality notice appears once; the "has" preference then stays 1.
		if (PlayerPrefs.GetInt("has") == 0 && CyrorixDemo.IsDemo())
		{
			PlayerPrefs.SetInt("has", 1);
			Information.Create("Jakość piktogramów.", "Wersja demonstracyjna posiada piktogramy niskiej jakości.");
		}

		loginAs.text = string.Format("{0}", UserConfig.USER_NAME);

		if (taskCount != null)
		{
			taskCount.text = View_TaskManager.Instance.GetTodaysTasks().ToString();
		}

		LoadAvatar();

		keyboardButton.SetActive(true);

        // The time-based button selector starts with this view's selectables after all menu
        // content is set.
        TimeButtonsSelector.Instance.StartSelector(GetSelectables());
	}

	/// <summary>
	/// Przejście na ekran komunikatora.
	/// </summary>
	public void Communicator()
	{
		Disable();
		View_Communicate.Instance.Enable();
	}

	/// <summary>
	/// Przejście na ekran ustawień aplikacji.
	/// </summary>
	public void GoToSettings()
	{
		View_LeftMenu.Instance.DisableWideMenu();
		Disable();
		View_Settings.Instance.Enable();
	}

	/// <summary>
	/// Włączenie ekranu samouczka.
	/// </summary>
	public void Help()
	{
		Disable();
		Tutorial.Instance.Enable();
	}

	/// <summary>
	/// Outside the demo, one question guards TurnOff. In the demo, the second callback of the first
	/// question asks about export; that question's first callback turns off at once and its second
	/// exports first and turns off when the export finishes.
	/// </summary>
	public void Exit()
	{
		if (CyrorixDemo.IsDemo())
		{
			PopUpYesNo.Create("Zamknąć aplikację?", null, delegate
			{
				PopUpYesNo.Create("Wyeksportować zawartość dla pełnej wersji?", CommonManager.TurnOff, delegate
				{
					View_Backups.self.ExportDemo(CommonManager.TurnOff);
				});
			});
		}
		else
		{
			PopUpYesNo.Create("Zamknąć aplikację?", null, CommonManager.TurnOff);
		}
	}

	/// <summary>
	/// Przycisk do Zakładki 'Ja'.
	/// </summary>
	public void Book()
	{

	}

	/// <summary>
	/// Załadowanie awataru użytkownika.
	/// </summary>
	void AvatarDownloaded(bool downloaded)
	{
		// Loads the avatar under the same conditions as LoadAvatar, but only after a successful
		// download.
		if (downloaded)
		{
			Extensions.Log("AV:Downloaded successfully", "");

			if (File.Exists(UserConfig.avatarPath + UserConfig.USER_ID + ".png") && avatar.sprite == null)
			{
				avatar.enabled = true;
				IO.AddRequest(UserConfig.avatarPath + UserConfig.USER_ID + ".png", delegate (byte[] bytes, object o)
				{
					Texture2D texture = new Texture2D(100, 100);
					texture.LoadImage(bytes);
					avatar.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				});
			}
		}
	}
}
