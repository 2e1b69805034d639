/*
 * Startup screen that shows a loading bar and starts loading the main scene asynchronously as soon
 * as it starts. The Check coroutine loads the main scene once Permissions.CheckPermissions returns
 * true for the listed permissions; otherwise it opens a popup whose title and message come from
 * GetLanguagePhrase. GoToSettings opens the app's details page in Android settings and then loads
 * the preload scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PermissionsAN : MonoBehaviour
{
    public string mainSceneName = "Main";
    public string preloadSceneName = "Preload";

    /// <summary>
    /// Title and message for one language, filled in the Inspector; GetLanguagePhrase picks one
    /// entry by language.
    /// </summary>
    [System.Serializable]
    public class LanguagePhrase
    {
        public SystemLanguage language;
        public string title;
        public string message;
    }

    public Text t;
    public GameObject popup;
    public Text titleTxt, msgTxt;
    public List<LanguagePhrase> phrases;

    public GameObject LoadBarObject;

    void Start()
    {
        GoToMain();
    }

    System.Collections.IEnumerator Check(List<AN_Permission> nongranted)
    {
        yield return null;
        if (PELVIREX.Native.Permissions.CheckPermissions(nongranted))
        {
            Debug.Log("Permissions granted!");
            GoToMain();
        }
        else
        {
            LanguagePhrase phrase = GetLanguagePhrase();
            popup.SetActive(true);
            titleTxt.text = phrase.title;
            msgTxt.text = phrase.message;
        }
    }

    private LanguagePhrase GetLanguagePhrase()
    {
        int index;
        if (PlayerPrefs.HasKey("Lang"))
        {
            string savedLanguage = PlayerPrefs.GetString("Lang");
            // A saved "Lang" preference is matched against the enum name, such as English, and
            // takes precedence over the device language.
            index = phrases.FindIndex(x => x.language.ToString() == savedLanguage);
        }
        else
        {
            index = phrases.FindIndex(x => x.language == Application.systemLanguage);
        }

        LanguagePhrase phrase;
        if (index >= 0)
        {
            phrase = phrases[index];
        }
        else
        {
            // With no match, English is the fallback; List.Find returns null if there is no
            // English entry either.
            phrase = phrases.Find(x => x.language == SystemLanguage.English);
        }

        return phrase;
    }

    public void GoToSettings()
    {
        try
        {
            // Uses UnityPlayer.currentActivity to get the package name and start an
            // APPLICATION_DETAILS_SETTINGS intent with a package URI; each using block disposes
            // its Java reference.
            using (AndroidJavaClass unityJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject currentActivity = unityJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    var packageName = currentActivity.Call<string>("getPackageName");

                    using (AndroidJavaClass uriJavaClass = new AndroidJavaClass("android.net.Uri"))
                    {
                        using (AndroidJavaObject uriObject = uriJavaClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
                        {
                            using (var intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
                            {
                                intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                                intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                                currentActivity.Call("startActivity", intentObject);
                            }
                        }
                    }
                }
        }
        catch (System.Exception ex)
        {
            // Any failure, such as the Android classes being absent, is logged, and the preload
            // scene is still loaded afterwards.
            Debug.LogException(ex);
        }
        SceneManager.LoadScene(preloadSceneName);
    }

    void GoToMain()
    {
        LoadBarObject.SetActive(true);
        SceneManager.LoadSceneAsync(mainSceneName);
    }
}
