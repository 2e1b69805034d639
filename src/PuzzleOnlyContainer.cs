/*
 * Shows the puzzle textures in a grid. Enable activates the object, wraps each texture from
 * PuzzleOnlyComponent as an object, and initializes the container under the key puzzleOnly.
 */
using System.Collections.Generic;
using UnityEngine;
using PELVIREX;

public class PuzzleOnlyContainer : MonoBehaviour
{
	public GridContainer container;
	private static PuzzleOnlyContainer instance;
	public static PuzzleOnlyContainer Instance
	{
		get
		{
			if(instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll (typeof(PuzzleOnlyContainer))[0] as PuzzleOnlyContainer;
			}
			return instance;
		}
	}

	public void Enable()
	{
		gameObject.SetActive (true);
		List<object> objects = new List<object>();
		foreach(Texture2D texture in PuzzleOnlyComponent.Instance.textures)
		{
			objects.Add(texture);
		}
		// The provider ignores its int argument and always returns the same list.
		container.Init ("puzzleOnly",(int i)=>
			{
				return objects;
			},0,3,3,GridContainer.SpacingSize.@small,(object o)=>
				{
				});
	}
}
