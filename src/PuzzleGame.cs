/*
 * The puzzle game: the picture is cut into cols x rows pieces and shuffled on the board. The user swaps two
 * pieces by clicking one and then the other, or by dragging one onto the other. When every piece is in its
 * place the board closes and the callback gets the seconds the game took.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PELVIREX;

public class PuzzleGame : MonoBehaviour
{
	private static PuzzleGame instance;
	public static PuzzleGame Instance
	{
		get
		{
			if (instance == null)
			{
				// FindObjectsOfTypeAll also returns inactive objects, so the lookup still finds
				// the game while it is hidden before EnableGame.
				instance = Resources.FindObjectsOfTypeAll(typeof(PuzzleGame))[0] as PuzzleGame;
			}
			return instance;
		}
	}

	public RectTransform board;
	public float size = 600;
	/// <summary>
	/// order[i] is the index of the piece shown in slot i, so the puzzle is solved exactly when
	/// order[i] == i for every slot.
	/// </summary>
	public int[] order;

	List<Image> slots = new List<Image>();
	List<Sprite> pieces = new List<Sprite>();
	Texture2D texture;
	IntMethod callback;
	float startTime;
	int selected = -1;
	/// <summary>
	/// Holds the slot the pointer last entered, and is never reset, so EndDrag swaps with the last
	/// slot crossed.
	/// </summary>
	int over = -1;

	public void EnableGame(Texture2D texture, IntMethod callback, int cols, int rows)
	{
		this.texture = texture;
		this.callback = callback;
		texture.Apply();
		gameObject.SetActive(true);
		// Integer division drops the leftover pixels; for example, width 1000 with 3 cols gives w
		// = 333, and the last pixel column is never shown.
		int w = texture.width / cols, h = texture.height / rows, n = cols * rows;
		order = new int[n];
		for (int i = 0; i < n; i++)
		{
			order[i] = i;
			// Texture rects count y from the bottom, so row i / cols is flipped; for example, with
			// rows = 3, piece 0 takes y = 2h, the top strip.
			pieces.Add(Sprite.Create(texture, new Rect(i % cols * w, (rows - 1 - i / cols) * h, w, h), new Vector2(0.5f, 0.5f)));
			slots.Add(Slot(i, cols, rows));
		}
		System.Random random = new System.Random();
		// The Fisher–Yates shuffle is repeated until at least one piece is out of place, so the
		// game never opens already solved.
		while (Solved())
		{
			for (int i = n - 1; i > 0; i--)
			{
				int j = random.Next(i + 1), t = order[i];
				order[i] = order[j];
				order[j] = t;
			}
		}
		for (int i = 0; i < n; i++)
			slots[i].sprite = pieces[order[i]];
		selected = -1;
		startTime = Time.time;
	}

	Image Slot(int i, int cols, int rows)
	{
		GameObject go = new GameObject("piece" + i, typeof(RectTransform));
		RectTransform rt = (RectTransform)go.transform;
		rt.SetParent(board, false);
		rt.sizeDelta = new Vector2(size / cols, size / rows);
		// This centres slots on the board's middle; for example, with size 600 and a 3x3 grid,
		// slot 4 gets x = 1.5*200-300 = 0 and y = 300-1.5*200 = 0.
		rt.localPosition = new Vector3((i % cols + 0.5f) * size / cols - size / 2, size / 2 - (i / cols + 0.5f) * size / rows, 0);
		go.AddComponent<Button>().onClick.AddListener(() => Click(i));
		EventTrigger trigger = go.AddComponent<EventTrigger>();
		AddTrigger(trigger, EventTriggerType.BeginDrag, () => selected = i);
		AddTrigger(trigger, EventTriggerType.PointerEnter, () => over = i);
		AddTrigger(trigger, EventTriggerType.EndDrag, () => { if (over >= 0 && over != i) Swap(i, over); });
		return go.AddComponent<Image>();
	}

	static void AddTrigger(EventTrigger trigger, EventTriggerType type, UnityEngine.Events.UnityAction action)
	{
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener(e => action());
		trigger.triggers.Add(entry);
	}

	public void Click(int i)
	{
		// The first click marks a slot grey, and the second swaps it with the clicked slot;
		// clicking the same slot twice swaps it with itself, which only clears the selection.
		if (selected < 0)
		{
			selected = i;
			slots[i].color = Color.gray;
		}
		else
		{
			Swap(selected, i);
		}
	}

	public void Swap(int a, int b)
	{
		// Only slot a is reset to white, which on the click path is the greyed selected slot.
		slots[a].color = Color.white;
		selected = -1;
		int t = order[a];
		order[a] = order[b];
		order[b] = t;
		slots[a].sprite = pieces[order[a]];
		slots[b].sprite = pieces[order[b]];
		if (Solved())
			End();
	}

	bool Solved()
	{
		for (int i = 0; i < order.Length; i++)
			if (order[i] != i)
				return false;
		return true;
	}

	void End()
	{
		foreach (Image slot in slots)
			Destroy(slot.gameObject);
		slots.Clear();
		pieces.Clear();
		Destroy(texture);
		gameObject.SetActive(false);
		// End runs last, after the slots, sprites and texture are gone; elapsed time is rounded,
		// so 42.6 s reports 43.
		callback(Mathf.RoundToInt(Time.time - startTime));
	}
}
