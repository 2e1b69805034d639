/*
 * Holds shared prefabs, sprites and an animator controller used to build pictogram displays,
 * reached through a lazily found singleton. Resources.FindObjectsOfTypeAll also finds inactive
 * objects, and the lookup throws if no instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class PictogramTypes : MonoBehaviour
{
	public GameObject onlyImage;
	public GameObject imageText;
	public GameObject containerElement;
	public GameObject checkLabel;
	public GameObject listVerticalElement;
	public Sprite borderedSprite;
	public Sprite catalogBorder;
	public Sprite emptySprite;
	public Sprite textSprite;
	public Sprite penSprite;
	public Sprite bookSprite;
	public Sprite tableSprite;
	public RuntimeAnimatorController pulseEnable;

	private static PictogramTypes instance;
	public static PictogramTypes Instance
	{
		get
		{
			if(instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll (typeof(PictogramTypes))[0] as PictogramTypes;
			}
			return instance;
		}
	}
}
