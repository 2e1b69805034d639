/*
 * Shows or hides this menu object and sets its title text; Set(b) does the same as Enable or
 * Disable, chosen by the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PictogramEditMenu : MonoBehaviour {
	public Text title;
	public void Set(bool b)
	{
		gameObject.SetActive (b);
	}

	public void Enable()
	{
		gameObject.SetActive (true);
	}
	public void Disable()
	{
		gameObject.SetActive (false);
	}

	public void SetText(string t)
	{
		title.text = t;
	}
}
