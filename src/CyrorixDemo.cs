/*
 * The demo build's flag (the scene object's serialized field `demo`, which start/ sets for --demo),
 * its limit on own pictograms and its limits notice.
 */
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
