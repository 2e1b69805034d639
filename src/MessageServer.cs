/*
 * One chat message as the server sends it (GetMessagesFromConversation, the received list), read
 * with JsonUtility; the attached resources come from InitializeResources.
 */
using System;
using System.Collections.Generic;
using PELVIREX;

[Serializable]
public class MessageServer : IClear
{
    public string id;
    public string title;
    public string content;
    public string from_user;
    public string from_user_id;
    public string date;
    public string sentenceFile;

    List<ServerResource> resources = new List<ServerResource>();

    public void InitializeResources(JSONObject resources)
    {
        this.resources = new List<ServerResource>();
        if (resources != null && resources.IsArray)
        {
            foreach (JSONObject r in resources.list)
            {
                this.resources.Add(new ServerResource(r));
            }
        }
    }

    public void Clear()
    {
        resources.Clear();
    }
}
