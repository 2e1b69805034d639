/*
 * Opens the module panel outside demo mode and sends a typed key to the server, reporting the
 * reply in an information dialog.
 */
using PELVIREX;
using PELVIREX.UI.Dialogs;
using UnityEngine;
using UnityEngine.UI;

public class ModulesChooser : MonoBehaviour
{

    public void Open()
    {
        if (!CyrorixDemo.IsDemo())
        {
            gameObject.SetActive(true);
        }
    }

    public void AddModule()
    {
        PopUpText.Create("Podaj klucz:", "", null, (s) =>
        {
            WWWForm form = new WWWForm();
            form.AddField("user", PlayerPrefs.GetString("USER_ID"));
            form.AddField("key", s);
            ServerManager.SendForm(form, "http://www.modules-server.example/api/get?method=AddModule", false, (success, data) =>
            {
                // On success the server message is translated with LangGet; on failure the raw
                // data is shown.
                Information.Create("Moduły", success ? new ServerAnswer(data.ToString()).message.LangGet() : data.ToString());
            });
        });
    }

}
