/*
 * Polls the server for messages from friends and tracks, per friend, the highest message id
 * already read, saved as a JSON file. Enable clears pending notices, reloads the saved read state
 * and starts the Asking coroutine. Asking waits askInterval seconds, sends the user id and the
 * highest read id, and restarts itself after every answer. Unread ids are kept per sender in
 * newMessages, and AddState later moves a read id into receivedMessages and saves it. Both
 * dictionaries are static, so every instance shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PELVIREX;

public class MessangerService : MonoBehaviour 
{
	public GameObject newMessageButton;
	/// <summary>
	/// Maps sender user id to the highest message id marked read; both are kept as decimal strings
	/// and parsed wherever they are compared.
	/// </summary>
	public static Dictionary<string,string> receivedMessages = new Dictionary<string, string>();
	/// <summary>
	/// Maps sender user id to the newest unread message id seen by polling; an entry is dropped
	/// once AddState records that same id as read.
	/// </summary>
	public static Dictionary<string,string> newMessages = new Dictionary<string, string>();
	private static MessangerService instance;
	/// <summary>
	/// Resolves lazily through Resources.FindObjectsOfTypeAll, which also returns inactive objects;
	/// it throws if no instance exists.
	/// </summary>
	public static MessangerService Instance 
	{
		get 
		{
			if(instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll (typeof(MessangerService))[0] as MessangerService;
			}
			return instance;
		}
	}

	/// <summary>
	/// Seconds between the end of one poll answer and the next request.
	/// </summary>
	public float  askInterval = 20;

	public void Enable()
	{
		// Pending notices are cleared before the reload, so only fresh poll results fill
		// newMessages.
		newMessages.Clear ();
		LoadReceivedState ();
		StartCoroutine("Asking");
	}

	/// <summary>
	/// Hides the notification button, disables the current left-menu view if there is one, and
	/// opens the mailer at once.
	/// </summary>
	public void NewMessageAction()
	{
		newMessageButton.SetActive (false);
		if (View_LeftMenu.Instance.GetCurrentView () != null) 
		{
			View_LeftMenu.Instance.GetCurrentView ().Disable ();
		}
		View_Resources.Instance.EnableMailerImmidiately ();
	}

	public IEnumerator Asking()
	{
		// The delay comes first, so the first request goes out askInterval seconds after Enable.
		yield return new WaitForSeconds (askInterval);
		// Disposes the request collection named messangerService, which is the same name the form
		// below is sent under.
		PELVIREX.ServerManager.DisposeCollection ("messangerService");
		WWWForm form = new WWWForm ();
		form.AddField ("user",UserConfig.USER_ID);
		// Example: read state {"7": "120", "9": "95"} sends last_message 120, the largest id over
		// all friends.
		form.AddField ("last_message",GetLastID().ToString());
		PELVIREX.ServerManager.SendForm (form, UserConfig.serverURL + "api/get?method=CheckForNewMessage", false, (bool success,object data)=>
			{
				if(success)
				{
					ServerAnswer res = new ServerAnswer(data.ToString());
					if(res.data.IsArray)
					{
						bool anyNew = false;
						// Messages the user sent are skipped. A message counts as new when its
						// sender has no read entry or its id is above the stored one, e.g. id 100
						// from sender 9 with 95 stored.
						foreach(JSONObject message in res.data.list)
						{
							if(int.Parse(message["from_user"].str)!=UserConfig.USER_ID)
							{
								if(receivedMessages.ContainsKey(message["from_user"].str))
								{
									if(int.Parse(receivedMessages[message["from_user"].str])<int.Parse(message["id"].str))
									{
										anyNew = true;
										if(newMessages.ContainsKey(message["from_user"].str))
										{
											newMessages[message["from_user"].str] = message["id"].str;
										}
										else
										{
											newMessages.Add(message["from_user"].str,message["id"].str);
										}
									}
								}
								else
								{
									anyNew = true;
									if(newMessages.ContainsKey(message["from_user"].str))
									{
										newMessages[message["from_user"].str] = message["id"].str;
									}
									else
									{
										newMessages.Add(message["from_user"].str,message["id"].str);
									}
								}
							}
						}
						// If anything new arrived, an open mailer is told directly; otherwise the
						// button appears so NewMessageAction can open the mailer.
						if(anyNew)
						{
							if(View_Resources.Instance.mailer.IsActive())
							{
								("Active").Log();
								View_Resources.Instance.mailer.GetComponent<Sub_Mailer>().RaiseNewReceived();
							}
							else
							{
								newMessageButton.SetActive (true);
							}
						}
					}
				}
				// Restarts polling after every answer, successful or not, so the loop runs until
				// the component's coroutines are stopped.
				StartCoroutine ("Asking");
			},"messangerService");
	}

	/// <summary>
	/// Records messageId as read for friend and keeps only the larger id: with 95 stored, messageId
	/// 100 stores 100, while 90 leaves 95. The unread entry is removed only when it equals messageId
	/// exactly, so a newer unread id survives reading an older one. Ids must parse as Int32 or the
	/// call throws.
	/// </summary>
	public void AddState(string friend,string messageId)
	{
		if (!receivedMessages.ContainsKey(friend))
		{
			receivedMessages.Add (friend,messageId);
		}
		else
		{
			if(Int32.Parse(messageId) > Int32.Parse(receivedMessages[friend]))
			{
				receivedMessages [friend] = messageId;
			}
		}
		if(newMessages.ContainsKey(friend))
		{
			if(newMessages[friend] == messageId)
			{
				newMessages.Remove (friend);
			}
		}
		SaveReceivedState ();
	}

	public void LoadReceivedState()
	{
		receivedMessages.Clear ();
		// Expects a JSON array of {client, value} objects as written by SaveReceivedState;
		// anything else leaves the dictionary empty.
		JSONObject saved = new JSONObject((IO.ReadFromFile (UserConfig.receivedMessagesPath)).ToString());
		if (saved.IsArray) 
		{
			foreach (JSONObject entry in saved.list) 
			{
				// Add throws if the file holds a duplicate client entry.
				receivedMessages.Add (entry ["client"].str, entry ["value"].str);
			}
		}
		
	}

	/// <summary>
	/// Sorts the read ids in descending numeric order, not as text, and returns the first one,
	/// which is the maximum; returns 0 when nothing is stored.
	/// </summary>
	public int GetLastID()
	{
		if (receivedMessages.Count > 0)
		{
			List<string> ids = new List<string> (receivedMessages.Values);
			ids.Sort (
				delegate(string x, string y) {
					int a =  Int32.Parse (x);
					return (Int32.Parse (y).CompareTo (a));
			});
			return Int32.Parse(ids[0]);
		}
		return 0;
	}

	public void SaveReceivedState()
	{
		JSONObject entries = new JSONObject ();
		foreach (string key in receivedMessages.Keys) 
		{
			JSONObject entry = new JSONObject ();
			entry.AddField ("client",key);
			entry.AddField ("value",receivedMessages [key]);
			entries.Add (entry);
		}

		// Rewrites the whole file on each call, so AddState persists immediately.
		IO.SaveToFile (UserConfig.receivedMessagesPath,entries.ToString());
	}
}
