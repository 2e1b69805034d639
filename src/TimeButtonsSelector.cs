// Stands in for the app's own TimeButtonsSelector (missing from the first commit): switch-access scanning over the
// buttons a view offers, outlined with outlineSprite. Callers: MyKeyboard.cs, View_Menu.cs, OutlineObject.cs.
using System.Collections.Generic;
using UnityEngine;

public class TimeButtonsSelector : MonoBehaviour
{
    public Sprite outlineSprite;

    List<GameObject> selectables = new List<GameObject>();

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

    /// <summary>Takes the buttons to scan next (scanning runs only in switch mode, see VirtualMouse.IfSwitch).</summary>
    public void StartSelector(List<GameObject> selectables)
    {
        this.selectables = selectables;
    }
}
