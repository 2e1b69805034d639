/*
 * DownloadUploadStatus: the indicator of a running transfer, upload or download (SetImage), and its progress
 * (Actualize, 0..1); it shows while a transfer runs and hides when it ends.
 */
using UnityEngine;
using UnityEngine.UI;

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

	public Image progress;
	public GameObject uploadImage;
	public GameObject downloadImage;

	public void Actualize(float value)
	{
		progress.fillAmount = value;
		gameObject.SetActive(value < 1);
	}

	public void SetImage(bool upload)
	{
		uploadImage.SetActive(upload);
		downloadImage.SetActive(!upload);
	}
}
