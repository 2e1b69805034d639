/*
 * The Main scene's object that holds shared UI pieces (corner loader, main canvas, list prefab,
 * resource sprites). When the scene starts it runs the app's start of every MonoBehaviourPELVIREX.
 */
using PELVIREX;
using UnityEngine;

public class StaticElements : MonoBehaviour
{
    public GameObject cornerLoader;
    public Canvas mainCanvas;
    public GameObject listVerticalPrefab;
    public Sprite tablicaSprite;
    public Sprite strukturaSprite;
    public Sprite taskSprite;
    public Sprite cyrorixLogo;

    void Start()
    {
        MonoBehaviourPELVIREX.AppStart();
    }

    static StaticElements instance;
    public static StaticElements Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.FindObjectsOfTypeAll(typeof(StaticElements))[0] as StaticElements;
            return instance;
        }
    }
}
