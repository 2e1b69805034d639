/*
 * Shows one backup archive in the list and lets the user restore or delete it after a yes/no
 * prompt, both through View_Backups with the stored folder plus file name. After a successful
 * restore it writes back the password captured beforehand and reloads the scene.
 */
using protoUI;
using System.Collections.Generic;
using UnityEngine;
using PELVIREX;
using PELVIREX.UI.Dialogs;
using UnityEngine.UI;
using System.IO;
using System;

public class BackupElement : MonoBehaviour
{
    string path;
    string title;
    public Text titleTxt;
    public Text dateTxt;

    public void Put(string path, string title, DateTime created, View_Backups backupMngr)
    {
        this.path = path;
        this.title = title;
        this.titleTxt.text = title.Cut(10);
        // Time goes on the first line and date on the second, both in the current culture's
        // standard long-time and short-date formats.
        this.dateTxt.text = created.ToString("T") + "\n" + created.ToString("d");
    }

    public void Load()
    {
        // Read before the restore so that the password in force now survives it.
        string pass = GetPassword();

        PopUpYesNo.Create(Lang.Get("loadBckpQ"), null, delegate ()
        {
            View_Backups.self.Load(Path.Combine(path, title), delegate(bool success)
            {
                if (success)
                {
                    SetCurrentPassword(pass);
                    Config_CYRORIX.ReloadScene();
                }
            } );
        }, 0);
    }

    string GetPassword()
    {
        var passwordField = Settings.GetInputFieldObj("password");
        // Stays empty when no password input field is registered.
        string password = "";
        if(passwordField != null)
        {
            password = passwordField.GetValue();
        }

        return password;
    }

    void SetCurrentPassword(string pass)
    {

        var presets = IO.ReadFromFile(Settings.self.SettingsPath);
        if(presets != null)
        {
            JSONObject settingsJson = new JSONObject(presets, -2, false, false);

            if (settingsJson.HasField("InputFields"))
            {
                List<JSONObject> inputfields = settingsJson["InputFields"].list;
                if (inputfields != null)
                {
                    foreach (JSONObject inputField in inputfields)
                    {
                        // Only the first entry named password is updated, encrypted and saved; a
                        // missing file, list or entry leaves the file untouched.
                        if (inputField["name"].str == "password")
                        {
                            inputField["value"].str = Cryptography.Encrypt(pass);
                            IO.SaveToFile(Settings.self.SettingsPath, settingsJson.ToString());
                            break;
                        }
                    }
                }
            }
        }
    }

    public void Delete()
    {
        PopUpYesNo.Create(Lang.Get("deleteBckpQ"), null, DeleteConfirmed, 0);
    }

    void DeleteConfirmed()
    {
        string pathComb = Path.Combine(path, title);
        try
        {
            // On an exception the error is only logged and the list is not refreshed.
            File.Delete(pathComb);
            View_Backups.RefreshView();
        }
        catch(Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
}
