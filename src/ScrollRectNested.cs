/*
 * A scroll view inside another one (parentScrollRect): a drag across its own scroll axis moves the
 * parent instead, so a horizontal row of resources can sit in a vertical list.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectNested : ScrollRect
{
    public ScrollRect parentScrollRect;

    bool routeToParent;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        bool mostlyHorizontal = Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y);
        routeToParent = parentScrollRect != null && ((!horizontal && mostlyHorizontal) || (!vertical && !mostlyHorizontal));
        if (routeToParent) parentScrollRect.OnBeginDrag(eventData);
        else base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (routeToParent) parentScrollRect.OnDrag(eventData);
        else base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (routeToParent) parentScrollRect.OnEndDrag(eventData);
        else base.OnEndDrag(eventData);
        routeToParent = false;
    }
}
