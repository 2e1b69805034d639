/*
 * While shown, the sentence bar content is moved into parentContainer, laid out as a single row of
 * columns cells; Disable moves it back into the bar's own container.
 */
using UnityEngine;
using UnityEngine.UI;

public class P_MessageDisplay : View
{
	public Transform parentContainer;
	public int columns = 8;
	public override void Enable()
	{
		base.Enable ();
		View_Main.Instance.sentenceBar.content.SetParents (parentContainer);
		parentContainer.GetComponent<GridLayoutGroup> ().SetCellSize (columns, 1);
	}

	public override void Disable()
	{
		base.Disable ();
		View_Main.Instance.sentenceBar.content.SetParents (View_Main.Instance.sentenceBar.container);
	}
}
