/*
 * A drag handle that resizes a panel. It follows the pointer horizontally, and for the Left side
 * type it sets the panel's right anchor from the panel's width plus the drag delta. During a drag
 * the handle is parented to the panel and drawn last, then moved back to the panel's parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PinController : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IEventSystemHandler
{
	private Expander.SideType type;
	public RectTransform rt;

	public void Initialize(RectTransform rt, Expander.SideType type)
	{
		this.type = type;
		this.rt = rt;
	}

	public void OnDrag(PointerEventData eventData)
	{
		RectTransform handle = GetComponent<RectTransform>(); 
		handle.position = new Vector3(eventData.position.x, handle.position.y, handle.position.z);
		switch(type)
		{
		case Expander.SideType.Left:
			// Example: width 300 and delta 10 in a parent 1000 wide give anchorMax.x 0.31.
			float anchorX = (rt.rect.width + eventData.delta.x) / rt.parent.GetComponent<RectTransform>().rect.width;
			rt.anchorMax = new Vector2(anchorX, rt.anchorMax.y);
			break;
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		transform.SetParent(rt.transform, false);
		transform.SetAsLastSibling();
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		transform.SetParent(rt.transform.parent, false);
		transform.SetAsLastSibling();
	}
}
