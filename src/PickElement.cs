/*
 * A grid element that turns off hierarchy handling and otherwise relies entirely on GridElement's
 * Initialize.
 */
using UnityEngine;
using PELVIREX;

public class PickElement : GridElement, IGridElement
{
	public void Init(object ob,GridContainer container,ObjectMethod onClick)
	{
		respectHierarchy = false;
		Initialize (ob,container,onClick);
	}
}
