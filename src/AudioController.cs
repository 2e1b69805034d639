/*
 * Provides a lazily found scene instance that holds three audio sources, and ClickSound passes
 * playback of the click source to Settings.CheckVariantYesNo under the clickSound key.
 */
using UnityEngine;
using UnityEngine.Events;
using PELVIREX;

public class AudioController : MonoBehaviour
{
    private static AudioController instance;
    public static AudioController Instance
    {
        get
        {
            // FindObjectsOfTypeAll also finds inactive objects, and with none loaded the [0] index
            // throws.
            if (instance == null)
                instance = Resources.FindObjectsOfTypeAll(typeof(AudioController))[0] as AudioController;
            return instance;
        }
    }

    public AudioSource help, ding, click;

    public void ClickSound()
    {
        Settings.CheckVariantYesNo("clickSound",()=> {
            click.Play();
        });
    }
    
}
