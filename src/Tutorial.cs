/*
 * Video tutorial viewer: enabling it shows a list of tutorial names, and choosing one closes that
 * list and plays the matching clip loaded from Resources by its file path. Left and Right cycle
 * through the tutorials with wrap-around, and a self-restarting coroutine refreshes the progress
 * slider and mm:ss timer once per second. Moving the slider seeks the video, while the coroutine's
 * own slider updates are ignored. currentClipID, helpList and progressValue are the state shared
 * between these paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using PELVIREX;
using PELVIREX.UI;

public class Tutorial : View
{
	public VideoPlayer player;
	public Slider progressBar;
	public Text title;

	public Text timer;

	private float progressValue;

	public List<TutorialUnit> tutorials = new List<TutorialUnit>();

	private int currentClipID;

	private GameObject helpList;

	private static Tutorial instance;
	public static Tutorial Instance
	{
		get
		{
			if (instance == null)
				instance = Resources.FindObjectsOfTypeAll(typeof(Tutorial))[0] as Tutorial;

			return instance;
		}
	}

	IEnumerator ActualizeProgressBar()
	{
		yield return new WaitForSeconds(1f);
		progressValue = (float)(player.time / player.clip.length);
		progressBar.value = progressValue;
		ActualizeTimer();

		// Restarts itself, so updates continue every second until StopCoroutine is called by name;
		// starting it by string is what lets that string-based stop match.
		StartCoroutine("ActualizeProgressBar");
	}

	public override void Enable()
	{
		base.Enable();
		OnClick();
	}

	private void PlayClip()
	{
		if (helpList != null)
		{
			helpList.GetComponent<ListController>().Clear();
			helpList = null;
		}
		StopCoroutine("ActualizeProgressBar");
		title.text = tutorials[currentClipID].name;
		player.clip = Resources.Load<VideoClip>(tutorials[currentClipID].file);
		player.time = 0;
		player.Play();
		StartCoroutine("ActualizeProgressBar");
	}

	public override void Disable()
	{
		base.Disable();

		if (helpList != null && helpList.GetComponent<PELVIREX.UI.ListController>() != null)
		{
			helpList.GetComponent<PELVIREX.UI.ListController>().Clear();
			helpList = null;
		}
	}



	public void Right()
	{
		// With 3 tutorials, index 2 wraps to 0; Left mirrors this, with 0 wrapping to 2.
		if (currentClipID < tutorials.Count - 1)
			currentClipID++;
		else
			currentClipID = 0;

		PlayClip();
	}

	public void Left()
	{
		if (currentClipID > 0)
			currentClipID--;
		else
			currentClipID = tutorials.Count - 1;

		PlayClip();
	}

	public void EditSliderValue()
	{
		// The coroutine writes progressValue and the slider together, so their difference stays
		// near zero for its own updates; only a change of more than 0.1 of the progress ratio
		// seeks.
		if (Mathf.Abs(progressValue - progressBar.value) > 0.1f)
		{
			player.time = player.clip.length * progressBar.value;
			ActualizeTimer();
		}
	}

	void ActualizeTimer()
	{
		// For 125.7 seconds the time truncates to 125, giving 2 minutes and 5 seconds, shown as
		// 02:05.
		int minutes = (int)player.time / 60;
		int seconds = (int)player.time % 60;
		timer.text = minutes.ToString("00") + ":" + seconds.ToString("00");
	}

	public void PlayPause()
	{
		if(player.isPlaying)
		{
			player.Pause();
		}
		else
		{
			player.Play();
		}
	}

	public void OnClick()
	{
		StopCoroutine("ActualizeProgressBar");
		player.Stop();

		List<object> data = new List<object>();
		GameObject element = null;
		int i = 0;
		foreach (TutorialUnit tutorial in tutorials)
		{
			element = Instantiate(UniversalElements.Instance.listVerticalPrefab);
			element.GetComponent<ListVerticalTextElement>().Initialize(tutorial.name, null, OnTutorialChosen, i);
			data.Add(element);
			i++;
		}
		// The lambda passed last calls the base Disable, not this class's override, and then
		// enables the menu view.
		helpList = ListController.Create("Wybierz poradnik", data, null, false, false, () => { base.Disable(); View_Menu.Instance.Enable(); });
	}

	private void OnTutorialChosen(object o)
	{
		ListVerticalTextElement chosen = o.Convert<ListVerticalTextElement>();
		// The index stored in the element's data when the list was built picks the clip.
		currentClipID = (int)chosen.data;
		PlayClip();
	}
}

[System.Serializable]
public class TutorialUnit
{
	public string name;
	public string file;
}
