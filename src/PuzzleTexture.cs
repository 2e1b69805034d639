/*
 * A grid cell that shows one texture. A click passes the stored texture back to the callback given
 * at Init, and GetID always returns 0.
 */
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

public class PuzzleTexture : MonoBehaviour, IGridElement
{
	public object texture;
	public ObjectMethod clickMethod;
	public Image image;

	public void OnClick ()
	{
		clickMethod (texture);
	}

	public void Init(object ob,GridContainer container,ObjectMethod onClick)
	{
		Extensions.CreateSprite (image, ob as Texture2D);
		clickMethod = onClick;
		texture = ob;
	}

	public void Clear()
	{
		image.ClearSelf ();
	}

	public int GetID()
	{
		return 0;
	}
}
