/*
 * The app's scene reload, the header of a backup and the types of push notifications.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Config_CYRORIX
{
    public enum NotifyType { Message, SharedResource, NewFriend }

    public static void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>The backup header: the owner's USER_ID (none in the demo) and the app version.</summary>
    public static Dictionary<string, object> WriteHeader()
    {
        Dictionary<string, object> header = new Dictionary<string, object>();
        if (PlayerPrefs.HasKey("USER_ID"))
            header.Add("USER_ID", PlayerPrefs.GetString("USER_ID"));
        header.Add("version", Application.version);
        return header;
    }

    /// <summary>Applies a restored header: a backup's owner becomes this device's USER_ID when it has none.</summary>
    public static void ReadHeader(Dictionary<string, object> parameters)
    {
        if (parameters.ContainsKey("USER_ID") && !PlayerPrefs.HasKey("USER_ID"))
            PlayerPrefs.SetString("USER_ID", parameters["USER_ID"].ToString());
    }
}
