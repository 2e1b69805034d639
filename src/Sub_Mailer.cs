/*
 * The mail tab of View_Resources (on the mailer object, beside its ChatController): the friends to
 * talk to (a mark on those with unread messages) and the received messages; a click on either opens
 * the conversation in chat.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

public class Sub_Mailer : MonoBehaviour
{
    public ChatController chat;
    public GameObject contactPrefab;
    public Transform contactContainer;
    public GameObject messagePrefab;
    public Transform messageContainer;

    List<JSONObject> friends = new List<JSONObject>();

    /// <summary>
    /// Reloads the friends and the received messages (only the unread ones when newOnly), then opens
    /// the conversation with from when it names a friend.
    /// </summary>
    public void GetReceived(bool newOnly, string from)
    {
        ServerManager.SendField("cid", UserConfig.USER_ID.ToString(), "http://www.contacthost.example/api/get?method=GetMyFriends", false, (success, data) =>
        {
            if (!success) return;
            Garbage.Instance.ClearCategory("mailerContacts");
            friends = new ServerAnswer(data.ToString()).data.list;
            foreach (JSONObject j in friends)
            {
                GameObject g = Instantiate(contactPrefab, contactContainer);
                g.SetActive(true);
                ContactUnit cu = g.GetComponent<ContactUnit>();
                cu.Initialize(j);
                cu.LoadAvatar();
                if (MessangerService.newMessages.ContainsKey(j["id"].str)) cu.ReceiveNew();
                g.GetComponent<Button>().onClick.AddListener(() => chat.Enable(j));
                Garbage.Instance.AddTrash("mailerContacts", cu);
            }
            OpenChat(from);
        }, "mailer");
        ServerManager.SendField("user", UserConfig.USER_ID.ToString(), "http://messages.example/api/get?method=GetReceivedMessages", false, (success, data) =>
        {
            if (!success) return;
            Garbage.Instance.ClearCategory("mailerMessages");
            foreach (JSONObject j in new ServerAnswer(data.ToString()).data.list)
            {
                MessageServer m = JsonUtility.FromJson<MessageServer>(j.ToString());
                if (newOnly && !(MessangerService.newMessages.ContainsKey(m.from_user_id) && int.Parse(m.id) > MessangerService.Instance.GetLastID())) continue;
                GameObject g = Instantiate(messagePrefab, messageContainer);
                g.SetActive(true);
                g.GetComponent<UniversalMessage>().Init(m, (o) => OpenChat(((MessageServer)o).from_user_id));
                Garbage.Instance.AddTrash("mailerMessages", g.GetComponent<UniversalMessage>());
            }
        }, "mailer");
    }

    void OpenChat(string friendId)
    {
        JSONObject friend = friends.Find(f => f["id"].str == friendId);
        if (friend != null) chat.Enable(friend);
    }

    /// <summary>
    /// The polling found new messages while the mailer is open: the lists are reloaded and an open
    /// conversation shows them.
    /// </summary>
    public void RaiseNewReceived()
    {
        GetReceived(false, "");
        if (chat.currentAddress != null) chat.Reload();
    }
}
