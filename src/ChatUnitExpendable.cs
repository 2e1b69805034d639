/*
 * One message row in the chat list. ChatController instantiates it and calls Init, which fills the
 * texts and shows the delete button only on the user's own messages. Init also recolors and
 * left-aligns received messages and downloads an attached sentence image under the request
 * category "msg" plus the message id. Delete asks the server to remove the message, then refreshes
 * the mailer and reloads the chat. Clear disposes that request category, clears the image and
 * destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using PELVIREX;

public class ChatUnitExpendable : MonoBehaviour, IClear
{
    public Text titleUI;
    public Text contentUI;

    VoidMethod onClick;
    MessageServer message;

    public GameObject resourcePrefab;
    public GameObject resourcesGrid;

    public GameObject deleteButton;

    public Transform container;

    public Transform mainPanel;

    //Use to rebuild layout after a while
    public Image sentenceImage;
    /// <summary>
    /// Largest share of the parent's width the message panel may take.
    /// </summary>
    float maxPercentageWidth = 0.95f;

    public Color receivedColor;

    public void Init(MessageServer message, VoidMethod clickMethod = null, ScrollRect sRectParent = null)
    {
        // Own messages are those whose sender id equals UserConfig.USER_ID; int.Parse throws on a
        // non-numeric id.
        deleteButton.SetActive(int.Parse(message.from_user_id) == UserConfig.USER_ID);

        if (string.IsNullOrEmpty(message.title) && string.IsNullOrEmpty(message.content))
        {
            // With neither title nor content, the content text is hidden, leaving only the image.
            contentUI.enabled = false;
        }
        else
        {
            if (!string.IsNullOrEmpty(message.title))
            {
                titleUI.text = message.title;
            }

            if (!string.IsNullOrEmpty(message.content))
            {
                contentUI.text = message.content;
            }
        }

            // Hands the list's ScrollRect to the image holder's nested scroll rect.
            sentenceImage.transform.parent.GetComponent<ScrollRectNested>().parentScrollRect = sRectParent;

        onClick = clickMethod;
        this.message = message;

        if (int.Parse(message.from_user_id) != UserConfig.USER_ID)
        {
            mainPanel.GetComponent<Image>().color = receivedColor;
            GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.MiddleLeft;
        }

        if (!string.IsNullOrEmpty(message.sentenceFile))
        {
            string link = UserConfig.serverURL + message.sentenceFile;
            // A path without an extension gets ".dat"; "files/abc" becomes the server URL plus
            // "files/abc.dat", while "files/abc.png" is unchanged.
            if(string.IsNullOrEmpty(new FileInfo(message.sentenceFile).Extension))
            {
                link += ".dat";
            }

            // The category ties this download to the message, so Clear can dispose it.
            ServerManager.GetTextureFromServer(link, (success, texture) =>
            {
                if(success)
                {
                    if (texture != null)
                    {
                        sentenceImage.sprite = texture.ToSprite();
                    }
                }
            }, category: "msg" + message.id);
        }
        else
        {
            // With no sentence file, the whole image holder is hidden.
            sentenceImage.transform.parent.gameObject.SetActive(false);
        }
    }

    IEnumerator Rebuild()
    {
        if (sentenceImage != null)
        {
            // Caps the width at 95% of the parent, or at the texture width plus 20 if that is
            // narrower; a parent of 400 gives 380, and a 200 px texture gives 220.
            float max = transform.parent.GetComponent<RectTransform>().rect.width * maxPercentageWidth;
            if (max > sentenceImage.sprite.texture.width)
            {
                max = sentenceImage.sprite.texture.width + 20;
            }

            mainPanel.GetComponent<LayoutElement>().preferredWidth = max;
        }



        // If the panel is still wider than its parent, it falls back to 95% of the parent width.
        if (mainPanel.transform.GetComponent<RectTransform>().sizeDelta.x > transform.parent.GetComponent<RectTransform>().rect.width)
        {
            mainPanel.GetComponent<LayoutElement>().preferredWidth = transform.parent.GetComponent<RectTransform>().rect.width * maxPercentageWidth;
        }

        // Waits one second before rebuilding the image holder's layout.
        yield return new WaitForSeconds(1);

        LayoutRebuilder.ForceRebuildLayoutImmediate(sentenceImage.transform.parent.GetComponent<RectTransform>());
    }

    public void Read()
    {
        SpeakerController.Read(titleUI.text + contentUI.text, true);
    }

    public void Response()
    {
        if (onClick != null)
        {
            onClick();
        }
    }

    public void Delete()
    {
        ServerManager.SendField("id", message.id.ToString(), "http://messages.example/api/get?method=ForceDeleteMessage", false, (success, data) =>
        {
            if (success)
            {
                // On code 200, reloads received messages with an empty sender string and then
                // reloads the current chat page.
                if (new ServerAnswer(data.ToString()).code == 200)
                {
                    View_Resources.Instance.mailer.GetComponent<Sub_Mailer>().GetReceived(false, "");
                    View_Resources.Instance.mailer.GetComponent<Sub_Mailer>().chat.Reload();
                }
            }
        }, "msg" + message.id);
    }

    public void OnClick()
    {
        SpeakerController.Read(contentUI.text, true);
    }

    public void Clear()
    {
        // Disposes this message's downloads before destroying the row.
        ServerManager.DisposeCollection("msg" + message.id);

        sentenceImage.ClearSelf();

        Destroy(gameObject);
    }
}
