/*
 * The Main scene's object that holds shared prefabs and is the parent of the modules, such as the
 * keyboard.
 */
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
