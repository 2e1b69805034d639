/*
 * The key grid of the on-screen keyboard (KeyboardCyrorix lays its layouts out on it), built row by row with
 * NewLine and NewKey. A key click sounds (KeyboardCyrorix.ClickAny) and passes the key's value to the listener;
 * a long press on a key with extra letters opens them in AdditionalKeyboard. OnInit runs once the first
 * layout stands.
 */
using System.Collections;
using System.Collections.Generic;
using Cyrorix;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keys are built as children of line objects under this transform, so Clear removes them by
/// destroying the lines, and AddKey opens a first line itself when none is open. Set the listener
/// before any key can be clicked, since Click and the extra-letter keys call it directly. The
/// longPressed flag is shared by the long-press coroutine and Click, so the release that ends a
/// long press does not also type the main key.
/// </summary>
public class Keyboard : MonoBehaviour
{
	public UnityAction OnInit;
	public AdditionalKeyboard additional;
	public float keyWidth = 80f;
	public float keyHeight = 80f;
	public float longPressTime = 0.5f;

	UnityAction<string> listener;
	List<GameObject> keys = new List<GameObject>();
	List<GameObject> lines = new List<GameObject>();
	Transform line;
	/// <summary>
	/// Set once the first key exists; Clear does not reset it, so OnInit fires at most once in this
	/// component's life.
	/// </summary>
	bool initialized;
	bool longPressed;

	public void SetListener(UnityAction<string> listener)
	{
		this.listener = listener;
	}

	public void Clear()
	{
		foreach (GameObject l in lines)
		{
			// Deactivating hides the line and its keys at once, because Destroy only takes effect
			// at the end of the frame.
			l.SetActive(false);
			Destroy(l);
		}
		lines.Clear();
		keys.Clear();
		// A null line makes the next key start a fresh line.
		line = null;
	}

	public List<GameObject> GetKeys()
	{
		// A copy, so callers cannot change the internal list.
		return new List<GameObject>(keys);
	}

	public void NewLine()
	{
		GameObject go = new GameObject("line" + lines.Count, typeof(RectTransform));
		go.transform.SetParent(transform, false);
		lines.Add(go);
		line = go.transform;
	}

	public void NewKey(string key, float size = 1, Sprite icon = null, bool showLabel = true, string[] alternatives = null)
	{
		GameObject go = AddKey(key, size, icon, showLabel);
		if (alternatives != null)
		{
			EventTrigger trigger = go.AddComponent<EventTrigger>();
			// Each press clears the flag and starts the timer; releasing before longPressTime
			// stops it, since PointerUp stops every coroutine on this keyboard, so no popup opens.
			AddTrigger(trigger, EventTriggerType.PointerDown, e => { longPressed = false; StartCoroutine(LongPress(alternatives)); });
			AddTrigger(trigger, EventTriggerType.PointerUp, e => StopAllCoroutines());
		}
	}

	public void NewKey(string key, float size, Sprite icon, Color color)
	{
		AddKey(key, size, icon, false).GetComponent<Image>().color = color;
	}

	GameObject AddKey(string key, float size, Sprite icon, bool showLabel)
	{
		if (line == null)
			NewLine();
		GameObject go = Key(key, size, icon, showLabel, line, () => Click(key));
		keys.Add(go);
		return go;
	}

	GameObject Key(string value, float size, Sprite icon, bool showLabel, Transform parent, UnityAction onClick)
	{
		GameObject go = new GameObject(value == " " ? "key_space" : "key_" + value, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		// Width scales with size: size 1.5 with keyWidth 80 gives a 120 by 80 key.
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(keyWidth * size, keyHeight);
		go.AddComponent<Image>().sprite = icon;
		go.AddComponent<Button>().onClick.AddListener(onClick);
		if (showLabel)
		{
			GameObject label = new GameObject("label", typeof(RectTransform));
			label.transform.SetParent(go.transform, false);
			label.AddComponent<Text>().text = value;
		}
		return go;
	}

	static void AddTrigger(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> action)
	{
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener(action);
		trigger.triggers.Add(entry);
	}

	void Click(string value)
	{
		// This is the click that ends a long press: it is swallowed and the flag reset.
		if (longPressed)
		{
			longPressed = false;
			return;
		}
		GetComponentInParent<KeyboardCyrorix>().ClickAny();
		listener(value);
	}

	IEnumerator LongPress(string[] alternatives)
	{
		yield return new WaitForSeconds(longPressTime);
		longPressed = true;
		List<RectTransform> list = new List<RectTransform>();
		foreach (string a in alternatives)
		{
			// Alternative keys go into additional's container, not into keys, and each closure
			// keeps its own letter.
			string letter = a;
			list.Add(Key(letter, 1f, null, true, additional.container, () =>
			{
				longPressed = false;
				GetComponentInParent<KeyboardCyrorix>().ClickAny();
				additional.Close();
				listener(letter);
			}).GetComponent<RectTransform>());
		}
		additional.Open(list);
	}

	void LateUpdate()
	{
		if (!initialized && keys.Count > 0)
		{
			initialized = true;
			if (OnInit != null)
				OnInit();
		}
	}
}
