// CyrorixDemo: the demo build's flag and its limits
// notice. The flag is the serialized field `demo` of the scene object (start/ sets it for --demo).
// Callers: Data.cs, ModulesChooser.cs, PELVIREX/OneSignalManager.cs.cs, View_Login.cs, View_Menu.cs, View_NewPictogramType.cs.
using UnityEngine;
using PELVIREX.UI.Dialogs;

public class CyrorixDemo : MonoBehaviour
{
    public bool demo;
    public int customPictogramsLimit = 10;

    static CyrorixDemo instance;
    public static CyrorixDemo Instance
    {
        get
        {
            if (instance == null)
            {
                Object[] all = Resources.FindObjectsOfTypeAll(typeof(CyrorixDemo));
                if (all.Length > 0)
                    instance = all[0] as CyrorixDemo;
            }
            return instance;
        }
    }

    public static bool IsDemo()
    {
        return Instance != null && Instance.demo;
    }

    /// <summary>Shows the demo banner (this object) in the demo build only.</summary>
    public void Enable()
    {
        gameObject.SetActive(demo);
    }

    /// <summary>Tells the user that this feature is limited in the demo.</summary>
    public void Open(string message)
    {
        Information.Create("Wersja demonstracyjna", message);
    }
}
