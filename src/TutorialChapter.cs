/*
 * Represents one clickable tutorial chapter entry: Initialize binds it to a step and shows its
 * title, Mark tints it, clicks pass it to the tutorial pop-up, and Clear destroys it.
 */
using UnityEngine;

public class TutorialChapter : MonoBehaviour, PELVIREX.IClear
{
    public int id;
    public bool submenu;
    public UnityEngine.UI.Text title;
    public TutorialStep ts;

    public void Initialize(TutorialStep ts, bool submenu = false)
    {
        string prefix = "";
        if(submenu)
        {
            prefix = " - ";
        }

        this.ts = ts;
        // The format always inserts a space, so a step titled Intro shows " Intro", or " -  Intro"
        // as a submenu.
        title.text = string.Format("{0} {1}",prefix,ts.title);

        this.submenu = submenu;
    }

    public void Mark(Color c)
    {
        this.GetComponent<UnityEngine.UI.Image>().color = c;
    }

    public void OnClick()
    {
        Tutorial_PopUp.Instance.EnableChapter(this);
    }


    public void Clear()
    {
        Destroy(gameObject);
    }
}
