/*
 * The entertainment screen: lists the games (puzzle, ninja) as buttons and shows the last ninja score.
 */
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

/// <summary>
/// Drives the entertainment screen: Puzzle opens the puzzle, Ninja clears the result text and
/// starts the game with ninjaTime (30 by default) and a callback that writes the score, and Back
/// returns to the menu.
/// </summary>
public class View_Entertaiment : View
{
	private static View_Entertaiment instance;
	public static View_Entertaiment Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_Entertaiment))[0] as View_Entertaiment;
			}
			return instance;
		}
	}

	public Text result;
	public NinjaGameInterface ninja;
	public int ninjaTime = 30;

	public void Puzzle()
	{
		PuzzleOnlyComponent.Instance.Enable();
	}

	public void Ninja()
	{
		result.text = "";
		ninja.StartGame(ninjaTime, NinjaDone);
	}

	void NinjaDone(params object[] p)
	{
		// The callback's p[0] is the score and p[1] a flag; the result text is set only when the
		// flag is true, so otherwise it stays empty.
		if ((bool)p[1])
			result.text = string.Format(TextTranslationModule.GetWord("Wynik: {0}"), p[0]);
	}

	public void Back()
	{
		Disable();
		View_Menu.Instance.Enable();
	}
}
