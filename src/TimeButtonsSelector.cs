/*
 * Switch access: in switch mode it steps a highlight frame over the buttons a screen offers, one
 * every VirtualMouse.SelectTime seconds, and a switch press (the space key or a tap) clicks the
 * highlighted button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeButtonsSelector : MonoBehaviour
{
    public Sprite outlineSprite;

    List<GameObject> selectables = new List<GameObject>();
    /// <summary>
    /// -1 means nothing is highlighted.
    /// </summary>
    int current = -1;
    /// <summary>
    /// Holds whether the switch was down in the previous frame, so a held key or touch clicks only
    /// once.
    /// </summary>
    bool pressed;

    static TimeButtonsSelector instance;
    public static TimeButtonsSelector Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.FindObjectsOfTypeAll(typeof(TimeButtonsSelector))[0] as TimeButtonsSelector;
            return instance;
        }
    }

    public void StartSelector(List<GameObject> selectables)
    {
        StopAllCoroutines();
        // The old frame is cleared while the old list is still set, so no outline is left behind.
        Highlight(-1);
        // Outside switch mode, the list is empty and no scan starts.
        this.selectables = VirtualMouse.IfSwitch() ? selectables : new List<GameObject>();
        if (this.selectables.Count > 0)
            StartCoroutine(Scan());
    }

    IEnumerator Scan()
    {
        while (true)
        {
            // The first step starts from current = -1, so the first live object in the list is
            // highlighted first.
            Highlight(Next());
            yield return new WaitForSeconds(VirtualMouse.SelectTime);
        }
    }

    int Next()
    {
        for (int i = 1; i <= selectables.Count; i++)
        {
            // This skips destroyed or inactive objects; with none live, it returns -1 and the
            // highlight goes off.
            int n = (current + i) % selectables.Count;
            if (selectables[n] != null && selectables[n].activeInHierarchy)
                return n;
        }
        return -1;
    }

    void Highlight(int i)
    {
        // This is bounds-checked, because current may refer to a longer list than the one now set.
        if (current >= 0 && current < selectables.Count && selectables[current] != null)
        {
            OutlineObject outline = selectables[current].GetComponent<OutlineObject>();
            if (outline != null)
                outline.Clear();
        }
        current = i;
        if (i >= 0)
            selectables[i].AddComponent<OutlineObject>();
    }

    /// <summary>The switch: clicks the highlighted button.</summary>
    public void Press()
    {
        if (current < 0 || selectables[current] == null)
            return;
        Button b = selectables[current].GetComponent<Button>();
        // Only an active, interactable Button is clicked; other highlighted objects ignore the
        // switch.
        if (b != null && b.IsActive() && b.IsInteractable())
            b.onClick.Invoke();
    }

    void Update()
    {
        bool down = Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0);
        if (down && !pressed && VirtualMouse.IfSwitch())
            Press();
        pressed = down;
    }
}
