/*
 * Stand-in for the app's PuzzleGame (missing from src): the puzzle mini-game; it reports the time taken to callback.
 */
using UnityEngine;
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
				instance = Resources.FindObjectsOfTypeAll(typeof(PuzzleGame))[0] as PuzzleGame;
			}
			return instance;
		}
	}

	public void EnableGame(Texture2D texture, IntMethod callback, int cols, int rows)
	{
		throw new System.NotImplementedException();
	}
}
