/*
 * Stand-in for the app's DownloadUploadStatus (missing from src): the indicator of a running transfer (upload or download) and its progress.
 */
using UnityEngine;

public class DownloadUploadStatus : MonoBehaviour
{
	private static DownloadUploadStatus instance;
	public static DownloadUploadStatus Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(DownloadUploadStatus))[0] as DownloadUploadStatus;
			}
			return instance;
		}
	}

	public void Actualize(float progress)
	{
		throw new System.NotImplementedException();
	}

	public void SetImage(bool upload)
	{
		throw new System.NotImplementedException();
	}
}
