/*
 * Launches the slicing mini-game. The user picks one pictogram from a fixed set of ids, and the
 * images of up to five of its children become the game's textures. Every path that cannot start
 * the game reports back through Callback with 0 and false. Otherwise the main canvas is hidden and
 * NinjaGame receives value, Callback and the textures.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PELVIREX;

public class NinjaGameInterface : MonoBehaviour, IEntertiment 
{
	public void StartGame(int value, ParamsMethod Callback)
	{
		List<PickerCategory> categories = new List<PickerCategory> ();
		List<int> allowed = new List<int> () { 3, 4, 5, 6, 12 };
		categories.Add (new PickerCategory( Data.pictograms.Values.Where(o=> allowed.Contains(o.id)).ToList(),"Piktogramy",ColorsController.Instance.picotgramColor));
		View_PickElements.Instance.Enable (categories, null, (o) => {
			if (o != null) { 
				List<int> pickedIDS = o as List<int>;
				if (pickedIDS.Count > 0) 
				{
					List<Texture2D> textures = new List<Texture2D>();
					int i = 0;
					// Only children that have an image are loaded, at the 150 size, and i counts
					// only the loaded ones, so the loop stops after five textures.
					foreach(int id in Data.pictograms[pickedIDS[0]].Children)
					{
						if(!string.IsNullOrEmpty(Data.pictograms[id].GetImage()))
						{
							Texture2D tex2D = new Texture2D (1, 1);
							tex2D.LoadImage (IO.BytesFromFile (ImageUtility.GetBestImagePath (Data.pictograms [id].image, ImageUtility.ImageSize._150)));
							textures.Add (tex2D);
							i++;
							if(i>=5)
							{
								break;
							}
						}
					}
					if (textures.Count == 0) 
					{
						Callback.Invoke(0f,false);
					}
					else
					{
						StaticElements.Instance.mainCanvas.gameObject.SetActive (false);
						NinjaGame.Instance.StartGame (value,Callback,textures);	
					}
				}
				else 
				{
					Callback.Invoke(0f,false);
				}
			}
			else 
			{
				Callback.Invoke(0f,false);
			}
		}, false, false, false);
	}
}
