/*
 * An on-screen keyboard that builds language-specific key layouts through a Keyboard object, edits
 * the text of a read-only InputField at its own tracked caret, and suggests word completions from
 * a word list kept on disk. Create instantiates the prefab, wires the callbacks and routes key
 * presses, normally into Incoming. Incoming either edits the text or rebuilds the layout through
 * ReInitialization, which always clears, builds and then republishes the key list. caretPos,
 * selectStart and selectEnd are shared by every editing method, and SetCaret must follow each edit
 * to push the caret into the field and refresh the suggestions. Apply and Cancel both save the
 * word list and destroy the keyboard object.
 */
using System.Collections.Generic;
using PELVIREX;
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


namespace Cyrorix {
	public class KeyboardCyrorix : MonoBehaviour {
		/// <summary>
		/// Receives the ordered list of selectable objects built by UpdateKeys; when null,
		/// UpdateKeys does nothing.
		/// </summary>
		UnityAction<List<GameObject>> updateKeysList;

		public Keyboard keyboard;
		public Sprite remove;
		public Sprite enter;

		/// <summary>
		/// Receives the final text, but only from Apply; Cancel closes without calling it.
		/// </summary>
		UnityAction<string> callback;

		/// <summary>
		/// When set, StartInitialization uses it to fill the first layout instead of Abc.
		/// </summary>
		UnityAction<Keyboard> initialization;

		/// <summary>
		/// Completion dictionary, ordered oldest to newest: TryAddToList moves a reused word to the
		/// end and SearchForWord shows matches from the end first. Awake replaces it with the saved
		/// list when one exists.
		/// </summary>
		List<string> words = new List<string>();
		/// <summary>
		/// Characters that bound a word in CurrentWord and TryAddToListAll. The punctuation keys
		/// that record a finished word are matched separately in Incoming, so changing this array
		/// does not change those cases.
		/// </summary>
		public char[] separators = new char[] { '.', ',', '!', '?', ' '};

		public InputField input;

		/// <summary>
		/// Index into input.text where the next insert goes; the field's own caret is only written
		/// from it in SetCaret.
		/// </summary>
		int caretPos = 0;
		/// <summary>
		/// selectStart and selectEnd are equal when nothing is selected, and either one may be the
		/// larger; RemoveSelection sorts them.
		/// </summary>
		int selectEnd = 0;
		int selectStart = 0;
		/// <summary>
		/// bt and su are parallel: su[i] holds the suggestion text for button bt[i]. Every loop
		/// indexes su by bt.Length, so su needs at least as many entries as bt.
		/// </summary>
		public Button[] bt;
		public Text[] su;

		public Color color;

		/// <summary>
		/// CloseGo and ReadGo are always placed first in the list passed to updateKeysList.
		/// </summary>
		public GameObject CloseGo;
		public GameObject ReadGo;

		public UnityEvent ClickAnyEvent;

		/// <summary>
		/// Loads the "KeyboardT" prefab from Resources, instantiates it under parent and fills its
		/// fields. The caret starts at the end of initvalue, so typing appends; initvalue must not
		/// be null because its Length is read. Key routing: with no ClickKeyAction, presses go to
		/// Incoming; with ClickKeyAction and defaultClickActionEnabled, Incoming runs first and
		/// then ClickKeyAction; otherwise only ClickKeyAction runs, so built-in editing, shift, alt
		/// and enter are bypassed.
		/// </summary>
		public static GameObject Create (UnityAction<string> Callback, Transform parent, string initvalue = "", UnityAction OnInit = null, UnityAction<List<GameObject>> UpdateKeysList = null, UnityAction ClickAnyBtn = null, UnityAction<Keyboard> Initialization = null, UnityAction<string> ClickKeyAction = null, bool defaultClickActionEnabled = false) {
			var go = Instantiate (Resources.Load ("KeyboardT") as GameObject, parent);

			var kt = go.GetComponent<KeyboardCyrorix> ();
			kt.initialization = Initialization;
			kt.callback = Callback;
			kt.updateKeysList = UpdateKeysList;
			kt.keyboard.OnInit = OnInit;
			kt.input.text = initvalue;

			kt.caretPos = initvalue.Length;
			// Pushes the caret into the field, clears old suggestions and searches for completions
			// of the word at the end of the initial text.
			kt.SetCaret ();

			if (ClickAnyBtn != null)
				kt.ClickAnyEvent.AddListener (ClickAnyBtn);

			if (ClickKeyAction != null) {
				if (defaultClickActionEnabled) {
					// Incoming runs before ClickKeyAction, so the handler already sees the edited
					// text.
					kt.keyboard.SetListener ((string str) => {
						kt.Incoming (str);
						ClickKeyAction.Invoke (str);
					});
				} else {
					kt.keyboard.SetListener (ClickKeyAction);
				}
			} else {
				kt.keyboard.SetListener (kt.Incoming);
			}

			return go;
		}
		/// <summary>
		/// Toggled by the shift and alt keys; ChooseABC maps the four combinations onto the four
		/// letter layouts. Neither is cleared after a letter is typed, so each stays on until its
		/// key is pressed again.
		/// </summary>
		bool isShiftOn;
		bool isAltOn;

		string configFolder;
		string file;
		void Awake () {
			// Read-only, so the field cannot be edited directly; the text only changes through
			// InsertString, RemoveString, RemoveSelection and SetWord.
			input.readOnly = true;

			// The word list is kept in a Config folder under persistentDataPath, which is created
			// on first run.
			configFolder = Path.Combine(Application.persistentDataPath, "Config");
			if ( !Directory.Exists(configFolder) ) {
				Directory.CreateDirectory(configFolder);
			}
			file = Path.Combine (configFolder,"keyboard_ditionary");

			// With no saved file, the empty list from the field initializer is kept.
			if (File.Exists (file)) {
				words = PELVIREX.IO.LoadFromFile (file) as List<string>;
			} 
		}
		/// <summary>
		/// Appends a word and caps the list: once it exceeds 100000 entries, the oldest 1000 at the
		/// front are dropped, so 100001 becomes 99001.
		/// </summary>
		void AddToList(string word) {
			words.Add (word);
			if (words.Count > 100000)
				words.RemoveRange (0, 1000);
		}
		/// <summary>
		/// Writes the whole list each time; Apply and Cancel are the callers.
		/// </summary>
		void Save() {
			PELVIREX.IO.SaveToFile (file, words);
		}

		void StartInitialization() {
			if (initialization != null)
				ReInitialization (() => initialization.Invoke (keyboard));
			else
				ReInitialization (Abc);
		}
		/// <summary>
		/// Clears the keys, lets the action build a layout, then republishes the key list.
		/// UpdateKeys must come after the build, or listeners would get the old keys.
		/// </summary>
		void ReInitialization(UnityAction action) {
			keyboard.Clear ();
			action.Invoke ();
			UpdateKeys ();
		}

		// Use this for initialization
		void Start () {
			StartInitialization ();
		}
			
		/// <summary>
		/// Builds the list in this order: CloseGo, ReadGo, suggestion buttons that are currently
		/// interactable, then all keyboard keys. The capacity of keys.Count + 5 covers the two
		/// fixed objects plus the suggestion buttons.
		/// </summary>
		void UpdateKeys () {
			if (updateKeysList != null) {
				List<GameObject> newList;
				var keys = keyboard.GetKeys (); 
				newList = new List<GameObject> (keys.Count + 5);

				newList.Add (CloseGo);
				newList.Add (ReadGo);

				foreach (var b in bt) {
					if (b.interactable)
						newList.Add (b.gameObject);
				}
					
				newList.AddRange (keys);
				updateKeysList.Invoke (newList);
			}
		}

		/// <summary>
		/// Lowercase letter layout chosen by the current language name, with QWERTY as the
		/// fallback. Every branch ends with a remove key drawn with the remove sprite and the same
		/// bottom row: ?123, alt, comma, a space key of width 4, period, and enter drawn with the
		/// enter sprite and color.
		/// </summary>
		void Abc () {
			//обычный
			if (Lang.GetCurrentLanguage () == "Macedonian") {
				keyboard.NewLine ();
				keyboard.NewKey ("љ");
				keyboard.NewKey ("њ");
				keyboard.NewKey ("е");
				keyboard.NewKey ("р");
				keyboard.NewKey ("т");
				keyboard.NewKey ("ѕ");
				keyboard.NewKey ("у");
				keyboard.NewKey ("и");
				keyboard.NewKey ("о");
				keyboard.NewKey ("п");
				keyboard.NewKey ("ш");
				keyboard.NewKey ("ѓ");
				keyboard.NewLine ();
				keyboard.NewKey ("а");
				keyboard.NewKey ("с");
				keyboard.NewKey ("д");
				keyboard.NewKey ("ф");
				keyboard.NewKey ("г");
				keyboard.NewKey ("х");
				keyboard.NewKey ("ј");
				keyboard.NewKey ("к");
				keyboard.NewKey ("л");
				keyboard.NewKey ("ч");
				keyboard.NewKey ("ќ");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("з");
				keyboard.NewKey ("џ");
				keyboard.NewKey ("ц");
				keyboard.NewKey ("в");
				keyboard.NewKey ("б");
				keyboard.NewKey ("н");
				keyboard.NewKey ("м");
				keyboard.NewKey ("remove", 1f, remove, false);
				keyboard.NewLine ();
				keyboard.NewKey ("?123");
				keyboard.NewKey ("alt");
				keyboard.NewKey (",");
				keyboard.NewKey (" ", 4f);
				keyboard.NewKey (".");
				keyboard.NewKey ("enter", 1f, enter, color);
			}
			//обычный
			else if (Lang.GetCurrentLanguage () == "Polish") {
				keyboard.NewLine ();
				keyboard.NewKey ("q");
				keyboard.NewKey ("w");
				// Polish keys get a fifth argument listing accented variants of the base letter,
				// such as "ę" for "e".
				keyboard.NewKey ("e", 1f, null, true, new[]{"ę"});
				keyboard.NewKey ("r");
				keyboard.NewKey ("t");
				keyboard.NewKey ("y");
				keyboard.NewKey ("u");
				keyboard.NewKey ("i");
				keyboard.NewKey ("o", 1f, null, true, new[]{"ó"});
				keyboard.NewKey ("p");
				keyboard.NewLine ();
				keyboard.NewKey ("a", 1f, null, true, new[]{"ą"});
				keyboard.NewKey ("s", 1f, null, true, new[]{"ś"});
				keyboard.NewKey ("d");
				keyboard.NewKey ("f");
				keyboard.NewKey ("g");
				keyboard.NewKey ("h"); 
				keyboard.NewKey ("j"); 
				keyboard.NewKey ("k"); 
				keyboard.NewKey ("l", 1f, null, true, new[]{"ł"});
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("z", 1f, null, true, new[]{"ż","ź"});
				keyboard.NewKey ("x");
				keyboard.NewKey ("c", 1f, null, true, new[]{"ć"}); 
				keyboard.NewKey ("v"); 
				keyboard.NewKey ("b");
				keyboard.NewKey ("n", 1f, null, true, new[]{"ń"});
				keyboard.NewKey ("m");
				keyboard.NewKey ("remove", 1f, remove, false);
				keyboard.NewLine ();
				keyboard.NewKey ("?123");
				keyboard.NewKey ("alt");
				keyboard.NewKey (",");
				keyboard.NewKey (" ", 4f);
				keyboard.NewKey (".");
				keyboard.NewKey ("enter", 1f, enter, color);
			}
			//обычный 
			else if (Lang.GetCurrentLanguage() == "French") {
				keyboard.NewLine ();
				keyboard.NewKey ("a");
				keyboard.NewKey ("z");
				keyboard.NewKey ("e");
				keyboard.NewKey ("r");
				keyboard.NewKey ("t");
				keyboard.NewKey ("y");
				keyboard.NewKey ("u");
				keyboard.NewKey ("i");
				keyboard.NewKey ("o");
				keyboard.NewKey ("p");
				keyboard.NewLine ();
				keyboard.NewKey ("q");
				keyboard.NewKey ("s");
				keyboard.NewKey ("d");
				keyboard.NewKey ("f");
				keyboard.NewKey ("g");
				keyboard.NewKey ("h"); 
				keyboard.NewKey ("j"); 
				keyboard.NewKey ("k"); 
				keyboard.NewKey ("l");
				keyboard.NewKey ("m");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("w");
				keyboard.NewKey ("x");
				keyboard.NewKey ("c"); 
				keyboard.NewKey ("v"); 
				keyboard.NewKey ("b");
				keyboard.NewKey ("n");
				keyboard.NewKey ("'");
				keyboard.NewKey ("remove", 1f, remove, false);
				keyboard.NewLine ();
				keyboard.NewKey ("?123");
				keyboard.NewKey ("alt");
				keyboard.NewKey (",");
				keyboard.NewKey (" ", 4f);
				keyboard.NewKey (".");
				keyboard.NewKey ("enter", 1f, enter, color);
			}
			//обычный 
			else if (Lang.GetCurrentLanguage () == "Czech" || Lang.GetCurrentLanguage () == "German") {
				keyboard.NewLine ();
				keyboard.NewKey ("q");
				keyboard.NewKey ("w");
				keyboard.NewKey ("e");
				keyboard.NewKey ("r");
				keyboard.NewKey ("t");
				keyboard.NewKey ("z");
				keyboard.NewKey ("u");
				keyboard.NewKey ("i");
				keyboard.NewKey ("o");
				keyboard.NewKey ("p");
				keyboard.NewLine ();
				keyboard.NewKey ("a");
				keyboard.NewKey ("s");
				keyboard.NewKey ("d");
				keyboard.NewKey ("f");
				keyboard.NewKey ("g");
				keyboard.NewKey ("h"); 
				keyboard.NewKey ("j"); 
				keyboard.NewKey ("k"); 
				keyboard.NewKey ("l");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("y");
				keyboard.NewKey ("x");
				keyboard.NewKey ("c"); 
				keyboard.NewKey ("v"); 
				keyboard.NewKey ("b");
				keyboard.NewKey ("n");
				keyboard.NewKey ("m");
				keyboard.NewKey ("remove", 1f, remove, false);
				keyboard.NewLine ();
				keyboard.NewKey ("?123");
				keyboard.NewKey ("alt");
				keyboard.NewKey (",");
				keyboard.NewKey (" ", 4f);
				keyboard.NewKey (".");
				keyboard.NewKey ("enter", 1f, enter, color);
			}
			//обычный
			else {
				keyboard.NewLine ();
				keyboard.NewKey ("q");
				keyboard.NewKey ("w");
				keyboard.NewKey ("e");
				keyboard.NewKey ("r");
				keyboard.NewKey ("t");
				keyboard.NewKey ("y");
				keyboard.NewKey ("u");
				keyboard.NewKey ("i");
				keyboard.NewKey ("o");
				keyboard.NewKey ("p");
				keyboard.NewLine ();
				keyboard.NewKey ("a");
				keyboard.NewKey ("s");
				keyboard.NewKey ("d");
				keyboard.NewKey ("f");
				keyboard.NewKey ("g");
				keyboard.NewKey ("h"); 
				keyboard.NewKey ("j"); 
				keyboard.NewKey ("k"); 
				keyboard.NewKey ("l");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("z");
				keyboard.NewKey ("x");
				keyboard.NewKey ("c"); 
				keyboard.NewKey ("v"); 
				keyboard.NewKey ("b");
				keyboard.NewKey ("n");
				keyboard.NewKey ("m");
				keyboard.NewKey ("remove", 1f, remove, false);
				keyboard.NewLine ();
				keyboard.NewKey ("?123");
				// English has no case in Abc_alt, so its layout gets no alt key.
				if( Lang.GetCurrentLanguage() != "English" )
					keyboard.NewKey ("alt");
				keyboard.NewKey (",");
				keyboard.NewKey (" ", 4f);
				keyboard.NewKey (".");
				keyboard.NewKey ("enter", 1f, enter, color);
			}
		}

		/// <summary>
		/// Extra accented letters for the languages that have a case; the shared remove key is
		/// added right after the switch, and then the common bottom row. A language with no case
		/// gets only that remove key and the bottom row.
		/// </summary>
		void Abc_alt () {
			//дополнительные языков
			switch (Lang.GetCurrentLanguage ()) {
			case "Polish":
				keyboard.NewLine ();
				keyboard.NewKey ("ę");
				keyboard.NewKey ("ó");
				keyboard.NewLine ();
				keyboard.NewKey ("ą");
				keyboard.NewKey ("ś");
				keyboard.NewKey ("ł");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("ż");
				keyboard.NewKey ("ź");
				keyboard.NewKey ("ć");
				keyboard.NewKey ("ń");
				break;
			case "German":
				keyboard.NewLine ();
				keyboard.NewKey ("ä");
				keyboard.NewKey ("ö");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("ü");
				keyboard.NewKey ("ß");
				break;
			case "French":
				keyboard.NewLine ();
				keyboard.NewKey ("à");
				keyboard.NewKey ("æ");
				keyboard.NewKey ("è");
				keyboard.NewKey ("ê");
				keyboard.NewKey ("ù");
				keyboard.NewKey ("ü");
				keyboard.NewKey ("ï");
				keyboard.NewKey ("œ");
				keyboard.NewLine ();
				keyboard.NewKey ("â");
				keyboard.NewKey ("ë");
				keyboard.NewKey ("é");
				keyboard.NewKey ("ÿ");
				keyboard.NewKey ("û");
				keyboard.NewKey ("î");
				keyboard.NewKey ("ô");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("ç");
				break;
			case "Portuguese":
				keyboard.NewLine ();
				keyboard.NewKey ("é");
				keyboard.NewKey ("ê");
				keyboard.NewKey ("ú");
				keyboard.NewKey ("ü");
				keyboard.NewKey ("í");
				keyboard.NewKey ("ó");
				keyboard.NewKey ("ô");
				keyboard.NewKey ("õ");
				keyboard.NewLine ();
				keyboard.NewKey ("à");
				keyboard.NewKey ("á");
				keyboard.NewKey ("â");
				keyboard.NewKey ("ã");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("ç");
				break;
			case "Czech":
				keyboard.NewLine ();
				keyboard.NewKey ("é");
				keyboard.NewKey ("ě");
				keyboard.NewKey ("ř");
				keyboard.NewKey ("ť");
				keyboard.NewKey ("ž");
				keyboard.NewKey ("ú");
				keyboard.NewKey ("ů");
				keyboard.NewKey ("í");
				keyboard.NewKey ("ó");
				keyboard.NewLine ();
				keyboard.NewKey ("á");
				keyboard.NewKey ("š");
				keyboard.NewKey ("ď");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("ý");
				keyboard.NewKey ("č");
				keyboard.NewKey ("ň");
				break;
			// The Macedonian alt set mixes upper- and lowercase letters in the lowercase layout.
			case "Macedonian":
				keyboard.NewLine ();
				keyboard.NewKey ("Ђ");
				keyboard.NewKey ("ђ");
				keyboard.NewKey ("ж");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("Ћ");
				keyboard.NewKey ("ћ");
				break;
			}
			//общие
			keyboard.NewKey ("remove", 1f, remove, false);
			keyboard.NewLine ();
			keyboard.NewKey ("?123");
			keyboard.NewKey ("alt");
			keyboard.NewKey (",");
			keyboard.NewKey (" ", 4f);
			keyboard.NewKey (".");
			keyboard.NewKey ("enter", 1f, enter, color);
		}
		/// <summary>
		/// Uppercase counterpart of Abc with the same branch structure. It ends with its own
		/// UpdateKeys call, in addition to the one ReInitialization makes after it.
		/// </summary>
		void Abc_cap () {
			//обычный
			if (Lang.GetCurrentLanguage () == "Macedonian") {
				keyboard.NewLine ();
				keyboard.NewKey ("Љ");
				keyboard.NewKey ("Њ");
				keyboard.NewKey ("Е");
				keyboard.NewKey ("Р");
				keyboard.NewKey ("Т");
				keyboard.NewKey ("Ѕ");
				keyboard.NewKey ("У");
				keyboard.NewKey ("И");
				keyboard.NewKey ("О");
				keyboard.NewKey ("П");
				keyboard.NewKey ("Ш");
				keyboard.NewKey ("Ѓ");
				keyboard.NewLine ();
				keyboard.NewKey ("А");
				keyboard.NewKey ("С");
				keyboard.NewKey ("Д");
				keyboard.NewKey ("Ф");
				keyboard.NewKey ("Г");
				keyboard.NewKey ("Х");
				keyboard.NewKey ("Ј");
				keyboard.NewKey ("К");
				keyboard.NewKey ("Л");
				keyboard.NewKey ("Ч");
				keyboard.NewKey ("Ќ");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("З");
				keyboard.NewKey ("Џ");
				keyboard.NewKey ("Ц");
				keyboard.NewKey ("В");
				keyboard.NewKey ("Б");
				keyboard.NewKey ("Н");
				keyboard.NewKey ("М");
				keyboard.NewKey ("remove", 1f, remove, false);
				keyboard.NewLine ();
				keyboard.NewKey ("?123");
				keyboard.NewKey ("alt");
				keyboard.NewKey (",");
				keyboard.NewKey (" ", 4f);
				keyboard.NewKey (".");
				keyboard.NewKey ("enter", 1f, enter, color);
			}
			//обычный
			else if (Lang.GetCurrentLanguage () == "Polish") {
				keyboard.NewLine ();
				keyboard.NewKey ("Q");
				keyboard.NewKey ("W");
				// Polish uppercase keys carry uppercase accented variants, matching the lowercase
				// layout.
				keyboard.NewKey ("E", 1f, null, true, new[]{"Ę"});
				keyboard.NewKey ("R");
				keyboard.NewKey ("T");
				keyboard.NewKey ("Y");
				keyboard.NewKey ("U");
				keyboard.NewKey ("I");
				keyboard.NewKey ("O", 1f, null, true, new[]{"Ó"});
				keyboard.NewKey ("P");
				keyboard.NewLine ();
				keyboard.NewKey ("A", 1f, null, true, new[]{"Ą"});
				keyboard.NewKey ("S", 1f, null, true, new[]{"Ś"});
				keyboard.NewKey ("D");
				keyboard.NewKey ("F");
				keyboard.NewKey ("G");
				keyboard.NewKey ("H"); 
				keyboard.NewKey ("J"); 
				keyboard.NewKey ("K"); 
				keyboard.NewKey ("L", 1f, null, true, new[]{"Ł"});
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("Z", 1f, null, true, new[]{"Ż","Ź"});
				keyboard.NewKey ("X");
				keyboard.NewKey ("C", 1f, null, true, new[]{"Ć"}); 
				keyboard.NewKey ("V"); 
				keyboard.NewKey ("B");
				keyboard.NewKey ("N", 1f, null, true, new[]{"Ń"});
				keyboard.NewKey ("M");
				keyboard.NewKey ("remove", 1f, remove, false);
				keyboard.NewLine ();
				keyboard.NewKey ("?123");
				keyboard.NewKey ("alt");
				keyboard.NewKey (",");
				keyboard.NewKey (" ", 4f);
				keyboard.NewKey (".");
				keyboard.NewKey ("enter", 1f, enter, color);

			}
			//обычный
			else if (Lang.GetCurrentLanguage() == "French") {
				keyboard.NewLine ();
				keyboard.NewKey ("A");
				keyboard.NewKey ("Z");
				keyboard.NewKey ("E");
				keyboard.NewKey ("R");
				keyboard.NewKey ("T");
				keyboard.NewKey ("Y");
				keyboard.NewKey ("U");
				keyboard.NewKey ("I");
				keyboard.NewKey ("O");
				keyboard.NewKey ("P");
				keyboard.NewLine ();
				keyboard.NewKey ("Q");
				keyboard.NewKey ("S");
				keyboard.NewKey ("D");
				keyboard.NewKey ("F");
				keyboard.NewKey ("G");
				keyboard.NewKey ("H"); 
				keyboard.NewKey ("J"); 
				keyboard.NewKey ("K"); 
				keyboard.NewKey ("L");
				keyboard.NewKey ("M");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("W");
				keyboard.NewKey ("X");
				keyboard.NewKey ("C"); 
				keyboard.NewKey ("V"); 
				keyboard.NewKey ("B");
				keyboard.NewKey ("N");
				keyboard.NewKey ("'");
				keyboard.NewKey ("remove", 1f, remove, false);
				keyboard.NewLine ();
				keyboard.NewKey ("?123");
				keyboard.NewKey ("alt");
				keyboard.NewKey (",");
				keyboard.NewKey (" ", 4f);
				keyboard.NewKey (".");
				keyboard.NewKey ("enter", 1f, enter, color);
			}
			//обычный
			else if (Lang.GetCurrentLanguage () == "Czech" || Lang.GetCurrentLanguage () == "German") {
				keyboard.NewLine ();
				keyboard.NewKey ("Q");
				keyboard.NewKey ("W");
				keyboard.NewKey ("E");
				keyboard.NewKey ("R");
				keyboard.NewKey ("T");
				keyboard.NewKey ("Z");
				keyboard.NewKey ("U");
				keyboard.NewKey ("I");
				keyboard.NewKey ("O");
				keyboard.NewKey ("P");
				keyboard.NewLine ();
				keyboard.NewKey ("A");
				keyboard.NewKey ("S");
				keyboard.NewKey ("D");
				keyboard.NewKey ("F");
				keyboard.NewKey ("G");
				keyboard.NewKey ("H"); 
				keyboard.NewKey ("J"); 
				keyboard.NewKey ("K"); 
				keyboard.NewKey ("L");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("Y");
				keyboard.NewKey ("X");
				keyboard.NewKey ("C"); 
				keyboard.NewKey ("V"); 
				keyboard.NewKey ("B");
				keyboard.NewKey ("N");
				keyboard.NewKey ("M");
				keyboard.NewKey ("remove", 1f, remove, false);
				keyboard.NewLine ();
				keyboard.NewKey ("?123");
				keyboard.NewKey ("alt");
				keyboard.NewKey (",");
				keyboard.NewKey (" ", 4f);
				keyboard.NewKey (".");
				keyboard.NewKey ("enter", 1f, enter, color);
			} 
			//обычный
			else {
				keyboard.NewLine ();
				keyboard.NewKey ("Q");
				keyboard.NewKey ("W");
				keyboard.NewKey ("E");
				keyboard.NewKey ("R");
				keyboard.NewKey ("T");
				keyboard.NewKey ("Y");
				keyboard.NewKey ("U");
				keyboard.NewKey ("I");
				keyboard.NewKey ("O");
				keyboard.NewKey ("P");
				keyboard.NewLine ();
				keyboard.NewKey ("A");
				keyboard.NewKey ("S");
				keyboard.NewKey ("D");
				keyboard.NewKey ("F");
				keyboard.NewKey ("G");
				keyboard.NewKey ("H"); 
				keyboard.NewKey ("J"); 
				keyboard.NewKey ("K"); 
				keyboard.NewKey ("L");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("Z");
				keyboard.NewKey ("X");
				keyboard.NewKey ("C"); 
				keyboard.NewKey ("V"); 
				keyboard.NewKey ("B");
				keyboard.NewKey ("N");
				keyboard.NewKey ("M");
				keyboard.NewKey ("remove", 1f, remove, false);
				keyboard.NewLine ();
				keyboard.NewKey ("?123");
				// As in Abc, English gets no alt key.
				if( Lang.GetCurrentLanguage() != "English" )
					keyboard.NewKey ("alt");
				keyboard.NewKey (",");
				keyboard.NewKey (" ", 4f);
				keyboard.NewKey (".");
				keyboard.NewKey ("enter", 1f, enter, color);
			}
			UpdateKeys ();
		}
		/// <summary>
		/// Uppercase counterpart of Abc_alt. German keeps the lowercase "ß", and the Macedonian set
		/// has fewer keys than its lowercase twin.
		/// </summary>
		void Abc_alt_cap () {
			//дополнительные языков
			switch (Lang.GetCurrentLanguage ()) {
			case "Polish":
				keyboard.NewLine ();
				keyboard.NewKey ("Ę");
				keyboard.NewKey ("Ó");
				keyboard.NewLine ();
				keyboard.NewKey ("Ą");
				keyboard.NewKey ("Ś");
				keyboard.NewKey ("Ł");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("Ż");
				keyboard.NewKey ("Ź");
				keyboard.NewKey ("Ć");
				keyboard.NewKey ("Ń");
				break;
			case "German":
				keyboard.NewLine ();
				keyboard.NewKey ("Ä");
				keyboard.NewKey ("Ö");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("Ü");
				keyboard.NewKey ("ß");
				break;
			case "French":
				keyboard.NewLine ();
				keyboard.NewKey ("À");
				keyboard.NewKey ("Æ");
				keyboard.NewKey ("È");
				keyboard.NewKey ("Ê");
				keyboard.NewKey ("Ù");
				keyboard.NewKey ("Ü");
				keyboard.NewKey ("Ï");
				keyboard.NewKey ("Œ");
				keyboard.NewLine ();
				keyboard.NewKey ("Â");
				keyboard.NewKey ("Ë");
				keyboard.NewKey ("É");
				keyboard.NewKey ("Ÿ");
				keyboard.NewKey ("Û");
				keyboard.NewKey ("Î");
				keyboard.NewKey ("Ô");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("Ç");
				break;
			case "Portuguese":
				keyboard.NewLine ();
				keyboard.NewKey ("É");
				keyboard.NewKey ("Ê");
				keyboard.NewKey ("Ú");
				keyboard.NewKey ("Ü");
				keyboard.NewKey ("Í");
				keyboard.NewKey ("Ó");
				keyboard.NewKey ("Ô");
				keyboard.NewKey ("Õ");
				keyboard.NewLine ();
				keyboard.NewKey ("À");
				keyboard.NewKey ("Á");
				keyboard.NewKey ("Â");
				keyboard.NewKey ("Ã");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("Ç");
				break;
			case "Czech":
				keyboard.NewLine ();
				keyboard.NewKey ("É");
				keyboard.NewKey ("Ě");
				keyboard.NewKey ("Ř");
				keyboard.NewKey ("Ť");
				keyboard.NewKey ("Ž");
				keyboard.NewKey ("Ú");
				keyboard.NewKey ("Ů");
				keyboard.NewKey ("Í");
				keyboard.NewKey ("Ó");
				keyboard.NewLine ();
				keyboard.NewKey ("Á");
				keyboard.NewKey ("Š");
				keyboard.NewKey ("Ď");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("Ý");
				keyboard.NewKey ("Č");
				keyboard.NewKey ("Ň");
				break;
			case "Macedonian":
				keyboard.NewLine ();
				keyboard.NewKey ("Ђ");
				keyboard.NewKey ("Ж");
				keyboard.NewLine ();
				keyboard.NewKey ("shift");
				keyboard.NewKey ("Ћ");
				break;
			}
			//общие
			keyboard.NewKey ("remove", 1f, remove, false);
			keyboard.NewLine ();
			keyboard.NewKey ("?123");
			keyboard.NewKey ("alt");
			keyboard.NewKey (",");
			keyboard.NewKey (" ", 4f);
			keyboard.NewKey (".");
			keyboard.NewKey ("enter", 1f, enter, color);
			UpdateKeys ();
		}
		/// <summary>
		/// Digits and symbols. The "ABC" key goes back through ChooseABC, which restores whatever
		/// shift and alt state was active before.
		/// </summary>
		void Numeric () {
			keyboard.NewLine ();
			keyboard.NewKey ("1");
			keyboard.NewKey ("2");
			keyboard.NewKey ("3");
			keyboard.NewKey ("4");
			keyboard.NewKey ("5");
			keyboard.NewKey ("6");
			keyboard.NewKey ("7");
			keyboard.NewKey ("8");
			keyboard.NewKey ("9");
			keyboard.NewKey ("0");
			keyboard.NewLine ();
			keyboard.NewKey ("@");
			keyboard.NewKey ("#");
			keyboard.NewKey ("$");
			keyboard.NewKey ("_");
			keyboard.NewKey ("&");
			keyboard.NewKey ("-");
			keyboard.NewKey ("+");
			keyboard.NewKey ("(");
			keyboard.NewKey (")");
			keyboard.NewKey ("/");
			keyboard.NewLine ();
			keyboard.NewKey ("*");
			keyboard.NewKey ("\"");
			keyboard.NewKey ("'");
			keyboard.NewKey (":");
			keyboard.NewKey (";");
			keyboard.NewKey ("!");
			keyboard.NewKey ("?");
			keyboard.NewKey ("remove", 1f, remove, false);
			keyboard.NewLine ();
			keyboard.NewKey ("ABC");
			keyboard.NewKey (",");
			keyboard.NewKey (" ", 4f);
			keyboard.NewKey (".");
			keyboard.NewKey ("enter", 1f, enter, color);
		}

		/// <summary>
		/// Dispatches a key value. ABC, ?123, alt and shift only rebuild the layout and leave the
		/// text alone. The other keys insert or delete text and then call SetCaret to resync the
		/// field and the suggestions.
		/// </summary>
		void Incoming (string value) {
			switch (value) {
			case "ABC":
				ChooseABC ();
				break;
			case "?123":
				ReInitialization (Numeric);
				break;
			case "alt":
				isAltOn = !isAltOn;
				ChooseABC ();
				break;
			case "remove":
				// On empty text nothing is removed, but SetCaret still runs to resync.
				if( !String.IsNullOrEmpty(input.text) && input.text.Length>0)
					RemoveString ();
				SetCaret ();
				break;
			case "shift":
				isShiftOn = !isShiftOn;
				ChooseABC ();
				break;
			case "enter":
				Apply ();
				break;
			case ".":
				InsertString (value);
				// After the insert, caretPos sits just past the new separator, so -2 aims at the
				// last letter of the word it ended. Example: with "hi" and the caret at 2,
				// pressing space gives "hi " and caretPos 3; 3-2 = 1 is "i", so "hi" is recorded.
				TryAddToList (-2);
				SetCaret ();
				break;
			case ",":
				InsertString (value);
				TryAddToList (-2);
				SetCaret ();
				break;
			case "!":
				InsertString (value);
				TryAddToList (-2);
				SetCaret ();
				break;
			case "?":
				InsertString (value);
				TryAddToList (-2);
				SetCaret ();
				break;
			case " ":
				InsertString (value);
				TryAddToList (-2);
				SetCaret ();
				break;
			default:
				// Ordinary characters are inserted only; SetCaret then searches for completions of
				// the word being typed.
				InsertString (value);
				SetCaret ();
				break;
			}
		}

		/// <summary>
		/// Reads the caret and selection back from the field, so later edits happen at the position
		/// the user tapped.
		/// </summary>
		public void ClickField () {
			SetCaretFromInput ();
		}


		/// <summary>
		/// Same as ClickField: copies the field's caret and selection into caretPos, selectStart
		/// and selectEnd.
		/// </summary>
		public void SaveCaretPosition () {
			SetCaretFromInput ();
		}

		/// <summary>
		/// Writes caretPos into the field and collapses the selection onto it. Through reflection
		/// it sets InputField's non-public m_AllowInput and calls SetCaretVisible so the caret
		/// shows on the read-only field; if those members are not found, GetField returns null and
		/// SetValue throws. Suggestions are cleared first and rebuilt by SearchForWord.
		/// </summary>
		public void SetCaret ()
		{
			ClearMatches ();
			if ( input.IsActive() ) {
				input.caretPosition = caretPos;
				selectEnd = caretPos;
				selectStart = caretPos;
				// Only runs while the field is active; otherwise just the suggestions are
				// refreshed.
				input.GetType ().GetField ("m_AllowInput", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (input, true);
				input.GetType ().InvokeMember ("SetCaretVisible", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, input, null);
			}		
			SearchForWord ();
		}
		/// <summary>
		/// Reverse of SetCaret: takes the field's caret and its selection anchor and focus. These
		/// can come in either order, which RemoveSelection handles.
		/// </summary>
		public void SetCaretFromInput () {
			ClearMatches ();
			if ( input.IsActive() ) {
				caretPos = input.caretPosition;
				selectEnd = input.selectionFocusPosition;
				selectStart = input.selectionAnchorPosition;
				input.GetType ().GetField ("m_AllowInput", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (input, true);
				input.GetType ().InvokeMember ("SetCaretVisible", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, input, null);
			}		
			SearchForWord ();
		}
		/// <summary>
		/// Replaces any selection first; RemoveSelection moves caretPos to the selection start. It
		/// does not reset selectStart and selectEnd, so callers run SetCaret afterwards to collapse
		/// them before the next edit. Example: "abc" with the caret at 1 and "X" inserted gives
		/// "aXbc" and caret 2.
		/// </summary>
		void InsertString (string value) {
			if(selectStart != selectEnd)
				RemoveSelection ();
			input.text = input.text.Substring (0, caretPos) + value + input.text.Substring (caretPos);
			caretPos += value.Length;
		}

		/// <summary>
		/// Backspace: with no selection it deletes the character before the caret, or does nothing
		/// at position 0; with a selection it deletes the selection instead.
		/// </summary>
		void RemoveString () {
			if (selectStart == selectEnd) {
				if (caretPos <= 0)
					caretPos = 0;
				else {
					caretPos--;
					input.text = input.text.Remove (caretPos, 1);
				}
			}
			else
				RemoveSelection ();
		}
		/// <summary>
		/// Sorts the two ends and deletes the span between them. Example: anchor 5 and focus 2
		/// delete 3 characters from index 2, leaving the caret at 2.
		/// </summary>
		void RemoveSelection () {
			int start, end;
			if (selectStart > selectEnd) {
				start = selectEnd;
				end = selectStart;
			} else {
				end = selectEnd;
				start = selectStart;
			}
			caretPos = start;
			int deleteLength = end - start;
			input.text = input.text.Remove (caretPos, deleteLength);
		}

		/// <summary>
		/// Records the word at the caret, saves the list, hands the text to callback if one is set,
		/// then destroys the keyboard object.
		/// </summary>
		public void Apply(){
			TryAddToList (0);
			Save ();
			if(callback!=null)
				callback.Invoke (input.text);
			Destroy (gameObject);
		}

		/// <summary>
		/// Saves without calling callback, so words recorded while typing are kept even when input
		/// is discarded.
		/// </summary>
		public void Cancel(){
			Save ();
			Destroy (gameObject);
		}
		public void Read () {
			SpeakerController.Read (input.text, true);
		}

		/// <summary>
		/// Finds the word around caretPos + endSub and records it when it has at least two
		/// characters. The clamps keep Substring in range. Recording also blanks every suggestion
		/// label.
		/// </summary>
		void TryAddToList (int endSub = 0) {
			CurrentWord (delegate(int start, int end) {
				if (start < 0)
					start = 0;
				if (end < 0)
					end = 0;
				if ((end - start + 1) > 1) {
					TryAddToList (input.text.Substring (start, end - start + 1));
					for (int i = 0; i < bt.Length; i++) {
						su [i].text = "";
					}
				}
			}, endSub);
		}

		/// <summary>
		/// Removing before appending keeps one copy and moves it to the end, where SearchForWord
		/// ranks it first. Single characters are ignored.
		/// </summary>
		void TryAddToList (string word) {
			if (word.Length > 1) {			
				words.Remove (word);
				AddToList (word);
			}
		}

		/// <summary>
		/// Splits the whole text on separators and records each part of two or more characters;
		/// empty parts from adjacent separators fall under that length check.
		/// </summary>
		void TryAddToListAll () {
			string[] parts = input.text.Split (separators);
			for (int i = 0; i < parts.Length; i++) {
				TryAddToList (parts [i]);
			}
		}
			
		/// <summary>
		/// Takes the word at the caret and collects list entries that start with it but are not
		/// equal to it. Buttons are filled from the newest match backwards. Example: with 2 matches
		/// and 3 buttons, bt[0] gets found[1], bt[1] gets found[0], and bt[2] is blanked and
		/// disabled. When the caret follows a separator, CurrentWord yields no word, so the
		/// suggestions cleared earlier by SetCaret stay empty.
		/// </summary>
		public void SearchForWord () {
			CurrentWord (delegate(int start, int end) {
				string word = input.text.Substring(start, end-start+1);
				List<string> found = words.FindAll (delegate(string x) {
					return x.StartsWith(word)&& x!=word;
				} );
				bool changes=false;
				for (int i = 0; i < bt.Length; i++) {
					if (i > found.Count - 1) {
						changes = changes || bt[i].interactable;
						su[i].text = "";
						bt[i].interactable = false;
					}
					else {
						changes = changes || !bt[i].interactable;
						su[i].text = found [found.Count-1-i];
						bt[i].interactable = true;
					}
				}
			}, 0);
		}
		void ClearMatches () {
			for(int i=0; i<bt.Length; i++){
				su [i].text = "";
				bt [i].interactable = false;
			}
		}

		/// <summary>
		/// id picks the suggestion slot; the word around the caret is replaced by su[id].text and
		/// the caret moves to its end. Example: "he|" with suggestion "hello" gives "hello" and
		/// caret 5.
		/// </summary>
		public void SetWord (int id)  {
			CurrentWord (delegate(int start, int end) {
				if (start >= 0) {
					input.text = input.text.Substring (0, start) + su [id].text + input.text.Substring (end + 1);
					caretPos = start+su[id].text.Length;
					SetCaret ();
				}
			}, 0);
		}

		/// <summary>
		/// Uses the character at caretPos + endSub, clamped to the valid indices, as a probe and
		/// grows start and end outward to the nearest separators. If the probe itself is a
		/// separator, end steps back and start steps forward, so end &lt; start and the action is
		/// skipped. Example: "ab cd" with the caret at 5 clamps to 4 ("d"), start walks back to 3,
		/// and the action gets (3,4), that is "cd". Empty text never calls the action.
		/// </summary>
		void CurrentWord (UnityAction<int, int> action, int endSub = 0) {
			if (input.text.Length > 0) {
				int end = caretPos + endSub;
				end = Mathf.Clamp (end, 0, input.text.Length-1);
				int start = end;
				if (CheckSeparation (input.text [end])) end -= 1;
				else
					while (end < input.text.Length-1) {
						if (CheckSeparation (input.text [end+1])) break;
						end += 1;
					}
				if (CheckSeparation (input.text [start])) start += 1;
				else
					while (start > 0) {
						if (CheckSeparation (input.text [start-1])) break;
						start -= 1;
					}
				if ((end - start) >= 0)
					action (start, end);
			}
		}

		/// <summary>
		/// Linear scan of separators; the array is short, so this runs per character during the
		/// word walk.
		/// </summary>
		bool CheckSeparation (char c) {
			for (int i = 0; i < separators.Length; i++) {
				if (c == separators [i]) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Picks one of the four letter layouts from the shift and alt flags and rebuilds the
		/// keyboard through ReInitialization.
		/// </summary>
		void ChooseABC () {
			if (isShiftOn) {
				if(isAltOn) 
					ReInitialization (Abc_alt_cap);
				else
					ReInitialization (Abc_cap);
			}
			else
			{
				if (isAltOn) 
					ReInitialization (Abc_alt);
				else
					ReInitialization (Abc);
			}
		}

		/// <summary>
		/// Raises ClickAnyEvent, where Create adds ClickAnyBtn when it is given.
		/// </summary>
		public void ClickAny () {
			ClickAnyEvent.Invoke ();
		}
	}
}
