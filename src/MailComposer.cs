/*
 * The panel that writes a reply to the chat's current address; Send hands the text to the chat,
 * which sends it as a message (AddMessage) and reloads the conversation.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailComposer : MonoBehaviour
{
    public ChatController chat;
    public Text addressText;
    public InputField textIF;

    public void EnableWrite(JSONObject address)
    {
        addressText.text = address["name"].str;
        textIF.text = "";
        gameObject.SetActive(true);
    }

    public void Send()
    {
        chat.fastResponseIF.text = textIF.text;
        chat.SendText();
        Disable();
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
