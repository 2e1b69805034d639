/*
 * The resources screen: the "My resources" tab (Resources_Mine), the library (Resources_Global with
 * ResourceDetail) and the mailer (ChatController with Sub_Mailer on one object). It also sends
 * resources to the cloud and brings them back: a table or a book as its package, a pictogram as its
 * JSON and images.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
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
	public Resources_Mine mine;
	public Resources_Global global;

	const string uploadURL = "http://cloudhost.example/wim/api/get?method=UploadResource";

	public override void Enable()
	{
		base.Enable();
		EnableLocal();
	}

	public override void Disable()
	{
		Clear();
		base.Disable();
	}

	/// <summary>
	/// Closes every tab, so that the next Enable* builds its tab again.
	/// </summary>
	public void Clear()
	{
		if (mine.IsActive()) mine.Disable();
		if (global.IsActive()) global.Disable();
		if (mailer.IsActive())
		{
			mailer.Disable();
			mailer.gameObject.SetActive(false);
		}
	}

	public void EnableLocal()
	{
		Clear();
		mine.Enable();
	}

	public void EnableGlobal()
	{
		Clear();
		global.Enable();
	}

	public void EnableMailer()
	{
		CommonManager.Coroutine(EnableMailerImmidiately, 1);
	}

	public void EnableMailerImmidiately()
	{
		base.Enable();
		Clear();
		mailer.gameObject.SetActive(true);
		mailer.GetComponent<Sub_Mailer>().GetReceived(false, "");
	}

	public void SendResourceToServer(string name, string description, int type, byte[] file, string fileName, string fileType, BoolMethod callback = null, int size = 0)
	{
		SendResourceToServer(name, description, type, new List<ResourceFileServer>() { new ResourceFileServer(file, fileName, fileType) }, callback, size);
	}

	public void SendResourceToServer(string name, string description, int type, List<ResourceFileServer> files, BoolMethod callback = null, int size = 0)
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", UserConfig.USER_ID);
		form.AddField("name", name);
		form.AddField("description", description);
		form.AddField("type", type);
		form.AddField("size", size);
		foreach (ResourceFileServer f in files)
		{
			form.AddBinaryData("files[]", f.bytes, f.name, "application/octet-stream");
			form.AddField("types[]", f.type);
		}
		ServerManager.SendForm(form, uploadURL, false, (success, data) =>
		{
			bool ok = success && new ServerAnswer(data.ToString()).code == 200;
			if (callback != null) callback(ok);
		}, "cloud");
	}

	public void DownloadResourceFromServer(ServerResource resource, BoolMethod callback)
	{
		StartCoroutine(Download(resource, callback));
	}

	IEnumerator Download(ServerResource resource, BoolMethod callback)
	{
		Dictionary<int, byte[]> files = new Dictionary<int, byte[]>();
		foreach (ResourceFile rf in resource.files)
		{
			WWW www = new WWW(UserConfig.serverURL + rf.url);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				callback(false);
				yield break;
			}
			files[rf.type] = www.bytes;
		}
		ObjectMethod done = (o) => { callback(o != null); };
		string path = Path.Combine(Application.persistentDataPath, "tempDownload.gzip");
		switch (resource.type)
		{
			case "1":
				File.WriteAllBytes(path, files[4]);
				Data.ImportCmdPackage(path, done);
				break;
			case "2":
				File.WriteAllBytes(path, files[4]);
				Data.ImportDrtPackage(path, done);
				break;
			case "4":
				int id = Data.pictograms[Data.self.rootID].AddNewChild(new JSONObject(files[2].FromBytesSerialize()), null, false);
				Texture2D tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
				tex.LoadImage(files[1]);
				File.WriteAllBytes(path, files[1]);
				ImageEditor.SetImage(Data.pictograms[id], tex, () =>
				{
					File.Delete(path);
					Data.Save();
					callback(true);
				}, path);
				break;
			default:
				callback(false);
				break;
		}
	}
}
