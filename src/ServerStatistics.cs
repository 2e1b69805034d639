/*
 * ServerStatistics: usage events for the server's statistics endpoint (AddStatistic: user, name, data).
 * AddStatistic queues an event and the queue is sent one event at a time; SendInstantStatistics sends at
 * once and calls onSent only when the server took it.
 */
using System.Collections.Generic;
using UnityEngine;
using PELVIREX;

public class ServerStatistics : MonoBehaviour
{
	private static ServerStatistics instance;
	public static ServerStatistics Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(ServerStatistics))[0] as ServerStatistics;
			}
			return instance;
		}
	}

	Queue<KeyValuePair<string, string>> queue = new Queue<KeyValuePair<string, string>>();
	bool sending;

	public void AddStatistic(string name, string value = "")
	{
		queue.Enqueue(new KeyValuePair<string, string>(name, value));
	}

	public void AddStatistic(string name, JSONObject value)
	{
		AddStatistic(name, value.ToString());
	}

	public void SendInstantStatistics(string name, JSONObject data, VoidMethod onSent)
	{
		Send(name, data.ToString(), onSent);
	}

	void Update()
	{
		if (sending || queue.Count == 0)
			return;
		sending = true;
		KeyValuePair<string, string> statistic = queue.Dequeue();
		Send(statistic.Key, statistic.Value, null);
	}

	void Send(string name, string data, VoidMethod onSent)
	{
		WWWForm form = new WWWForm();
		form.AddField("user", UserConfig.USER_ID);
		form.AddField("name", name);
		form.AddField("data", data);
		ServerManager.SendForm(form, UserConfig.serverURL + "api/get?method=AddStatistic", false, (bool success, object answer) =>
		{
			if (onSent == null)
				sending = false;
			else if (success && new ServerAnswer(answer.ToString()).code == 200)
				onSent();
		});
	}
}
