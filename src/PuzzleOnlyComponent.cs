/*
 * Runs the standalone puzzle menu: a welcome dialog, then a list of the textures, then a level
 * list for the chosen texture. Each level entry calls LevelCallback with a grid size of 2, 3 or 4.
 * LevelCallback starts PuzzleGame on a copy of the texture and closes both lists. When a game
 * ends, its time is shown and Enable runs again, so the player returns to the picture list.
 */
using System.Collections.Generic;
using UnityEngine;
using PELVIREX;
using UI = PELVIREX.UI;

public class PuzzleOnlyComponent : MonoBehaviour
{
	public Texture2D[] textures;
	private static PuzzleOnlyComponent instance;
	public static PuzzleOnlyComponent Instance
	{
		get
		{
			if(instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll (typeof(PuzzleOnlyComponent))[0] as PuzzleOnlyComponent;
			}
			return instance;
		}
	}

	public void Enable()
	{
		UI.Dialogs.Information.Create ("Witaj!","Witaj w grze Puzzle aplikacji Things I Mean.",delegate 
			{
				List<object> objs = new List<object>();
				foreach(Texture2D texture in textures)
				{
					GameObject clone = Instantiate (UniversalElements.Instance.listVerticalImage);
					// The image entry's callback builds the three level entries; each one captures
					// this texture and the clicked image entry.
					clone.GetComponent<ListVerticalImage>().Initialize("Piktogram",null,null,pictureEntry=>
						{
							List<object> list = new List<object>();
							
							GameObject textClone = Instantiate (UniversalElements.Instance.listVerticalPrefab);
							textClone.GetComponent<ListVerticalTextElement>().Initialize("Łatwy (2x2)",null,levelEntry=> 
								{
									LevelCallback(texture,pictureEntry,2,levelEntry);
								},1,null,null,null,false);
							list.Add(textClone);

							textClone = Instantiate (UniversalElements.Instance.listVerticalPrefab);
							textClone.GetComponent<ListVerticalTextElement>().Initialize("Średni (3x3)",null,levelEntry=> 
								{
									LevelCallback(texture,pictureEntry,3,levelEntry);
								},2,null,null,null,false);
							list.Add(textClone);

							textClone = Instantiate (UniversalElements.Instance.listVerticalPrefab);
							textClone.GetComponent<ListVerticalTextElement>().Initialize("Trudny (4x4)",null,levelEntry=> 
								{
									LevelCallback(texture,pictureEntry,4,levelEntry);
								},3,null,null,null,false);
							list.Add(textClone);
							UI.ListController.Create("Wybierz poziom",list,null,false,true,null,false,6f);
						},null);
					Extensions.CreateSprite(clone.GetComponent<ListVerticalImage>().image,texture);
					objs.Add(clone);
				}
				UI.ListController.Create("Wybierz piktogram",objs,null,false,false,null,false,3f);
			},UI.Dialogs.Information.InfoType.Info);
	}

	private void LevelCallback (Texture2D texture, object pictureEntry, int level, object levelEntry)
	{
		// The game gets a separate texture with copied pixels rather than the texture held in
		// textures.
		Texture2D clone = new Texture2D (texture.width, texture.height);
		clone.SetPixels32 (texture.GetPixels32 ());
		// level is passed as both of the last two arguments, matching the square grids named in
		// the labels; the result the callback receives is shown as seconds.
		PuzzleGame.Instance.EnableGame (clone, (int result) => 
			{
				UI.Dialogs.Information.Create ("Brawo!",string.Format(TextTranslationModule.GetWord("Ukończyłeś grę w {0} sekund."),result.ToString()),delegate 
					{
						Enable();
					},UI.Dialogs.Information.InfoType.Info);
			},level,level);
		(levelEntry as ListVerticalTextElement).listController.Clear ();
		(pictureEntry as ListVerticalImage).listController.Clear ();
	}
}
