/*
 * Stand-in for the app's View_Resources (missing from src): the resources screen (local tab,
 * cloud library, mailer) and the cloud upload and download of resources.
 */
using System.Collections.Generic;
using UnityEngine;
using PELVIREX;

public class View_Resources : View
{
	private static View_Resources instance;
	public static View_Resources Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_Resources))[0] as View_Resources;
			}
			return instance;
		}
	}

	public SubView mailer;

	public void Clear()
	{
		throw new System.NotImplementedException();
	}

	public void EnableLocal()
	{
		throw new System.NotImplementedException();
	}

	public void EnableMailer()
	{
		throw new System.NotImplementedException();
	}

	public void EnableMailerImmidiately()
	{
		throw new System.NotImplementedException();
	}

	public void SendResourceToServer(string name, string description, int type, byte[] file, string fileName, string fileType, BoolMethod callback = null, int size = 0)
	{
		throw new System.NotImplementedException();
	}

	public void SendResourceToServer(string name, string description, int type, List<ResourceFileServer> files, BoolMethod callback = null, int size = 0)
	{
		throw new System.NotImplementedException();
	}

	public void DownloadResourceFromServer(ServerResource resource, BoolMethod callback)
	{
		throw new System.NotImplementedException();
	}
}
