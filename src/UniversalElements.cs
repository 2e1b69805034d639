// UniversalElements: the Main scene's object holding shared prefabs and the parent of the modules (keyboard).
// Callers: MyKeyboard.cs, PELVIREX/PainterToolSizeSlider.cs,
// PuzzleOnlyComponent.cs, Tutorial.cs, Tutorial_PopUp.cs.
using UnityEngine;

public class UniversalElements : MonoBehaviour
{
    public Transform modulesParent;
    public GameObject listVerticalPrefab;
    public GameObject listVerticalImage;
    public GameObject rectRenderPrefab;

    static UniversalElements instance;
    public static UniversalElements Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.FindObjectsOfTypeAll(typeof(UniversalElements))[0] as UniversalElements;
            return instance;
        }
    }
}
