/*
 * One contact row in a contact list. Initialize reads the id, push id and name from the contact
 * JSON, and LoadAvatar reads the avatar file from local storage if it exists and turns it into a
 * sprite. OnClick toggles the contact in Resources_Mine's activeContacts and shows or hides the
 * checkmark. DeleteContact asks for confirmation, posts the removal and reloads the contacts on
 * success. ReceiveNew turns the row green until it is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;
using UI = PELVIREX.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.IO;

public class ContactUnit : MonoBehaviour, IClear, IMessangerUnit
{
    int id;

    string onesignal;

    public Text title;

    public Image avatar;
    public Image checkmark;

    public int ID
    {
        get
        {
            return id;
        }
    }

    public JSONObject json;

    /// <summary>
    /// Set only when this row created its own sprite, so Clear frees only that sprite.
    /// </summary>
    bool avatarGenerated;
    public void Initialize(JSONObject j, bool newMessage = false, bool newContact = false)
    {
        // Kept for LoadAvatar, which reads "avatar" from it; int.Parse below throws if "id" is not
        // numeric.
        json = j;

        id = int.Parse(j["id"].str);
        onesignal = j["onesignal"].str;

        title.text = j["name"].str;
    }

    public void Unmark()
    {
        checkmark.gameObject.SetActive(false);
    }

    public void LoadAvatar()
    {
        if(avatar != null)
        {
            avatar.gameObject.SetActive(true);

            // Only an avatar file that exists locally is requested.
            if (File.Exists(UserConfig.avatarPath + json["avatar"].str))
            {
                IO.AddRequest(UserConfig.avatarPath + json["avatar"].str, (bytes, o) =>
                {
                    // The read finishes later, so the image is checked again in case the row is
                    // gone.
                    if(avatar != null)
                    {
                        avatarGenerated = true;

                        // The 1x1 texture is a placeholder; LoadImage resizes it to the decoded
                        // image, and the sprite uses its full size with a centered pivot.
                        Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                        texture.LoadImage(bytes);
                        avatar.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    }
                }, null, false);
            }
        }
        else
        {
            Extensions.Log("NULL OBJECT!!");
        }
    }

    public void OnClick()
    {
        // Clicking removes the green highlight set by ReceiveNew.
        GetComponent<Image>().color = Color.white;
        // Each check builds a new ClientShort from id and onesignal to match the stored entry.
        if (Resources_Mine.Instance.activeContacts.Contains(new ClientShort { id = id, onesignal = onesignal }))
        {
            Resources_Mine.Instance.activeContacts.Remove(new ClientShort { id = id, onesignal = onesignal });
            Unmark();
        }
        else
        {
            Resources_Mine.Instance.activeContacts.Add(new ClientShort { id = id, onesignal = onesignal });
            checkmark.gameObject.SetActive(true);
        }
    }

    public void Clear()
    {
        if (avatarGenerated)
        {
            avatar.ClearSelf();
        }
        
        Destroy(gameObject);
    }

    public void DeleteContact()
    {
        UI.Dialogs.PopUpYesNo.Create("Usunąć kontakt?", null, () =>
        {
            WWWForm form = new WWWForm();
            // cid1 is this contact and cid2 is the logged-in user.
            form.AddField("cid1", id);
            form.AddField("cid2", UserConfig.USER_ID);
            ServerManager.SendForm(form, "http://messages.example/api/get?method=DeleteFriend", false, DeleteCallback);
        });
    }

    void DeleteCallback(bool success, object data)
    {
        if (success)
        {
            JSONObject answer = new JSONObject(data.ToString());

            // On success the contact list is reloaded; any other code shows the server's "Message"
            // text.
            if (answer["Code"].i == 200)
            {
                UI.Dialogs.Information.Create("Sukces", "Usunięto przyjaciela");
                Resources_Mine.Instance.LoadContacts();
            }
            else
            {
                UI.Dialogs.Information.Create("Błąd bazy", answer["Message"].str);
            }
        }
        else
        {
            UI.Dialogs.Information.Create("Błąd serwera!", data.ToString());
        }
    }

    public void ReceiveNew()
    {
        GetComponent<Image>().color = Color.green;
    }
}
