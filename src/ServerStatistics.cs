/*
 * Stand-in for the app's ServerStatistics (missing from src): usage statistics sent to the server (the statistics endpoint).
 */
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

	public void AddStatistic(string name, string value = "")
	{
		throw new System.NotImplementedException();
	}

	public void AddStatistic(string name, JSONObject value)
	{
		throw new System.NotImplementedException();
	}

	public void SendInstantStatistics(string name, JSONObject data, VoidMethod onSent)
	{
		throw new System.NotImplementedException();
	}
}
