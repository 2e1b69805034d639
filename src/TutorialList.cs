/*
 * Serializable tutorial steps, each with a title, multi-line text, layout choice, optional rect to
 * highlight, image scale, extra sprite and optional nested step list, are held in a MonoBehaviour
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialList : MonoBehaviour
{
	public List<TutorialStep> viewTutorial = new List<TutorialStep>();

}

[System.Serializable]
public class TutorialStep
{
    public string title;
    [TextArea(5, 10)]
    public string text;
    public LayoutType layout;
    public RectTransform toHighlight;
    public Vector3 imageScale = Vector3.one;
    public TutorialList subMenu;
    public Sprite additionallSprite;
    
    public enum LayoutType
    {
        NORMAL,
        LEFT
    }
}
