/*
 * Pages through the conversation with one selected contact and sends new messages to that contact.
 * Enable(JSONObject) resets the page offset and reads the contact's message total. The
 * parameterless Enable override then clears the view, requests one page from the server and hands
 * a reversed list of row factories to an InstancesCtrl. ShowNext and ShowBack move currentCounter
 * by messagesAtOnce and request again. SendText and SendPecsSentence both go through Send, which
 * posts text, picked pictogram names and an optional JPEG; on a 200 answer it reloads the page and
 * pushes a notification to the recipient.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;
using UI = PELVIREX.UI;
using System.Linq;
using System;

public class ChatController : SubView
{
    /// <summary>
    /// Page size: sent to the server as "range" and used as the step for currentCounter in ShowNext
    /// and ShowBack.
    /// </summary>
    public int messagesAtOnce = 10;

    public GameObject prefab;
    public ScrollRect sRect;

    public Transform container;

    public MailComposer composer;

    /// <summary>
    /// Selected contact; Enable and Send read its "id" and Send reads "onesignal". Disable sets it
    /// to null, which makes Send return without sending.
    /// </summary>
    public JSONObject currentAddress;
    /// <summary>
    /// Shows the visible range; for example, offset 10, page size 10 and total 15 show "10-15".
    /// </summary>
    public Text messagesRange;

    public InputField fastResponseIF;

    /// <summary>
    /// Offset of the first message on the current page, sent as "counter"; ShowBack never lets it
    /// drop below zero.
    /// </summary>
    int currentCounter;
    /// <summary>
    /// Total message count, parsed from the contact's "counter" string; int.Parse throws if that
    /// string is not numeric.
    /// </summary>
    int clientCounter;

    public void Enable(JSONObject client)
    {
        // A newly chosen contact always starts at the first page.
        currentCounter = 0;
        currentAddress = client;

        clientCounter = int.Parse(client["counter"].str);

        Enable();
    }

    public void Reload()
    {
        Enable();
    }

    public void ShowNext()
    {
        // Advances only while the new offset stays below the total; with total 25 and page size 10
        // the offset goes 0, 10, 20, and 30 is refused.
        if (currentCounter + messagesAtOnce < clientCounter)
        {
            currentCounter += messagesAtOnce;
            Enable();
        }
    }

    public void ShowBack()
    {
        // Steps back by whole pages and never below zero, so offset 5 with page size 10 stays at
        // 5.
        if (currentCounter - messagesAtOnce >= 0)
        {
            currentCounter -= messagesAtOnce;
            Enable();
        }
    }

    public void SendText()
    {
        // An empty text field sends nothing here; a pictogram sentence is sent through
        // SendPecsSentence instead.
        if (!string.IsNullOrEmpty(fastResponseIF.text))
        {
            Send(null);
        }
    }

    /// <summary>
    /// Pictogram ids picked in the picker; Send appends their names to the message and then clears
    /// the list.
    /// </summary>
    List<int> currentSentence = new List<int>();

    public void SendPecsSentence()
    {
        // A new empty list is handed to the picker, so no earlier selection is passed in.
        currentSentence = new List<int>();

        List<PickerCategory> categories = new List<PickerCategory>();
        categories.Add(new PickerCategory(Data.pictograms.Values.ToList(), "Piktogramy", ColorsController.Instance.picotgramColor));

        View_PickElements.Instance.Enable(categories, currentSentence,
                (o) =>
                {
                    List<int> picked = o as List<int>;
                    if (picked != null)
                    {
                        // Stores a copy, so later changes to the picker's list do not change what
                        // Send appends.
                        currentSentence = new List<int>(picked);
                    }
                }
            , true, false, false, string.Format(TextTranslationModule.GetWord("Wybierz wyrażenie (max. {0} piktogramów)"), 10), true, true, true, 10);

        View_PickElements.Instance.ReturnTextureOnAccept(
            (t) =>
            {
                if (t != null)
                {
                    // Only a non-null rendered sentence is sent, as an image together with the
                    // current text field content.
                    Send(t.ToSprite());
                }
            }
        );
    }

    void Send(Sprite sprite)
    {
        if(currentAddress == null)
        {
            return;
        }
        // A local copy lets the callback still push to this recipient if Disable nulls
        // currentAddress before the answer arrives.
        JSONObject address = currentAddress;

        WWWForm form = new WWWForm();
        form.AddField("title", "");

        string content = fastResponseIF.text;
        // Names are appended after a blank line, each with a leading space; text "Hi" with two
        // pictograms gives "Hi\n\n nameA nameB".
        if (currentSentence.Count > 0)
        {
            content += "\n\n";

            foreach(int p in currentSentence)
            {
                content += " " + Data.pictograms[p].GetName();
            }
        }

        // Cleared before the request, so the next send does not repeat the same pictograms.
        currentSentence.Clear();

        form.AddField("content", content);

        form.AddField("from_user", UserConfig.USER_ID);
        form.AddField("to_user[]", int.Parse(currentAddress["id"].str));

        if(sprite != null)
        {
            form.AddBinaryData("file", sprite.texture.EncodeToJPG());
        }

        ServerManager.SendForm(form, "http://cloud.example/wim/api/get?method=AddMessage", false, (success, data) =>
        {
            if (success)
            {
                Extensions.Log(data.ToString());

                ServerAnswer answer = new ServerAnswer(data.ToString());

                // 200 means the message was stored: the page reloads unless the view was disabled
                // meanwhile, then the push is sent. -1 reports a full cloud store.
                if(answer.code == 200)
                {
                    if (currentAddress != null)
                    {
                        Reload();
                    }

                    SendPush(address["onesignal"].str);
                }
                else if(answer.code == -1)
                {
                    UI.Dialogs.Information.Create("Uwaga", "Brak wolnego miejsca w chmurze. Zwolnij zasoby.");
                }
            }
        }, "cloud");

        // Cleared as soon as the request is queued, not when the answer arrives, so the text is
        // gone even if sending fails.
        fastResponseIF.text = "";
    }

    /// <summary>
    /// Builds one "new message from" text per language code, using this user's "name" setting and
    /// skipping duplicate codes. It targets the recipient's push id and stores the sender id under
    /// "from", which NotificationOpened and NotificationReceived read back.
    /// </summary>
    void SendPush(string toUser)
    {
        Dictionary<string, string> textBody = new Dictionary<string, string>
        {
        };

        List<string> availableLanguages = Lang.GetAvailableLanguages();
        for(int i = 0; i < availableLanguages.Count; i++)
        {
            if (!textBody.ContainsKey(Lang.GetFromOldDictionary("langCode", Lang.CaseType.original, availableLanguages[i])))
            {
                textBody.Add(Lang.GetFromOldDictionary("langCode", Lang.CaseType.original, availableLanguages[i]), string.Format("{0} {1}", Lang.Get("Nowa wiadomość od", Lang.CaseType.original, availableLanguages[i]) + " ", Settings.GetInputFieldObj("name").GetValue()));
            }
        }


        OneSignalManager.SendNotification(
            textBody,
            Config_CYRORIX.NotifyType.Message, new List<string>
            {
                toUser
            },
            new Dictionary<string, object> {
                { "from", UserConfig.USER_ID }
            },
            null,
            OneSignalManager.Picture.Logo,
            OneSignalManager.Picture.Logo,
            OneSignalManager.Picture.NotSet,
            OneSignalManager.Sound.NotSet,
            "00FF00FF");
    }

    public void NotificationOpened(OSNotification notification)
    {
        // With the mailer already open, received messages from the sender are loaded at once.
        if (View_Resources.Instance.mailer.IsActive())
        {
            View_Resources.Instance.mailer.GetComponent<Sub_Mailer>().GetReceived(false, notification.payload.additionalData["from"].ToString());
        }
        else
        {
            // The outer callback returns true while login is still loading and false once it has
            // switched to the mailer. The inner one returns true until the mailer is active, then
            // loads the sender's messages and stops the load bar.
            CommonManager.Coroutine(() =>
            {
                if (View_Login.loading)
                {
                    return true;
                }
                else
                {
                    string pleasewait = MyExtensions.LangGet("pleaseWait");
                    LoadBar.Run(pleasewait);

                    View_LeftMenu.Instance.GetCurrentView().Disable();
                    View_Resources.Instance.Enable();
                    View_Resources.Instance.EnableMailer();

                    CommonManager.Coroutine(() =>
                    {
                        if (!View_Resources.Instance.mailer.IsActive())
                            return true;
                        
                        View_Resources.Instance.mailer.GetComponent<Sub_Mailer>().GetReceived(false, notification.payload.additionalData["from"].ToString());
                        LoadBar.Stop(pleasewait);
                        return false;
                    });

                    
                }

                return false;
            });
        }
    }

    public void NotificationReceived(OSNotification notification)
    {
        UI.Dialogs.Toast.Create(string.Format(TextTranslationModule.GetWord("Nowa wiadomość od") + ": {0}", notification.payload.additionalData["from"].ToString()), true);
    }

    public override void Enable()
    {
        List<InstancesCtrl.InstObject> objects = new List<InstancesCtrl.InstObject>();

        // Caps the end of the range at the total; offset 20, page size 10 and total 25 give
        // "20-25".
        int toShow = currentCounter + messagesAtOnce;
        if(currentCounter + messagesAtOnce > clientCounter)
        {
            toShow = clientCounter;
        }
        messagesRange.text = currentCounter + "-" + toShow;
        // Removes the previous page's rows and their garbage before the new request.
        Clear();

        base.Enable();

        WWWForm form = new WWWForm();
        form.AddField("from", UserConfig.USER_ID);
        form.AddField("to", currentAddress["id"].str);
        form.AddField("range", messagesAtOnce);
        form.AddField("counter", currentCounter);

        StaticElements.Instance.cornerLoader.SetActive(true);
        ServerManager.SendForm(form, "http://cloud.example/wim/api/get?method=GetMessagesFromConversation", false, (success, data) =>
        {
            if (success)
            {
                ServerAnswer ans = new ServerAnswer(data.ToString());

                // Only code 100 with array data builds rows; any other answer leaves the list
                // empty but still hides the loader.
                if (ans.code == 100)
                {
                    if (ans.data.IsArray)
                    {
                        // The server list is walked in reverse, so its first item becomes the last
                        // row, at the bottom.
                        foreach (JSONObject j in Enumerable.Reverse(ans.data.list))
                        {
                            // Each row is built only when InstancesCtrl calls this factory; each
                            // lambda captures its own j.
                            objects.Add(() =>
                            {
                                GameObject g = Instantiate(prefab);

                                MessageServer m = JsonUtility.FromJson<MessageServer>(j.ToString());
                                m.InitializeResources(j["resources"]);

                                // Registered under "chat" so Clear disposes the message together
                                // with its page.
                                Garbage.Instance.AddTrash("chat", m);

                                g.GetComponent<ChatUnitExpendable>().Init(m, () =>
                                {
                                    composer.EnableWrite(currentAddress);
                                }, sRect);
                                return g;
                            });
                        }

                        container.parent.GetComponent<InstancesCtrl>().Init(objects, 1, container.GetComponent<LayoutGroup>());

                        if (ans.data.list.Count > 0)
                        {
                            JSONObject j = ans.data.list[0];
                            // Records the id of the first message in the server list for this
                            // contact.
                            MessangerService.Instance.AddState(currentAddress["id"].str, j["id"].str);
                        }
                        
                        // Runs after a delay of 1 so the rows exist: 0 scrolls to the bottom, then
                        // the layout is rebuilt.
                        CommonManager.Coroutine(() =>
                        {
                            sRect.verticalNormalizedPosition = 0;

	                        LayoutRebuilder.ForceRebuildLayoutImmediate(container.GetComponent<RectTransform>());
                        }, 1);
                    }

                    
                }
            }
            else
            {
                UI.Dialogs.Information.Create("Uwaga", "Chmura niedostępna");
            }

            // The loader is hidden on both success and failure.
            StaticElements.Instance.cornerLoader.SetActive(false);
        }, "chat");
    }

    public void OpenComposer()
    {
        composer.EnableWrite(currentAddress);
    }

    /// <summary>
    /// Destroys the rows through InstancesCtrl, clears both garbage categories used by the rows,
    /// and disposes requests in the "chat" category that Enable uses.
    /// </summary>
    public void Clear()
    {
        container.parent.GetComponent<InstancesCtrl>().Clear();

        Garbage.Instance.ClearCategory("chatResources");
        Garbage.Instance.ClearCategory("chat");
        ServerManager.DisposeCollection("chat");
    }

    public override void Disable()
    {
        // Nulled before Clear, so callbacks from sends still in flight skip Reload.
        currentAddress = null;
        Clear();
    }
}
