/*
 * Stand-in for the app's NinjaGame (missing from src): the slicing mini-game; it reports its result to callback.
 */
using System.Collections.Generic;
using UnityEngine;
using PELVIREX;

public class NinjaGame : MonoBehaviour
{
	private static NinjaGame instance;
	public static NinjaGame Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(NinjaGame))[0] as NinjaGame;
			}
			return instance;
		}
	}

	public void StartGame(int value, ParamsMethod callback, List<Texture2D> textures)
	{
		throw new System.NotImplementedException();
	}
}
