/*
 * Drives the IMovable on its GameObject through a drag: an IMovable of the same shift id that the
 * pointer enters gets OnHoverStart, OnHover and OnHoverEnd, and OnDrop on release. The dragged one
 * gets OnStart at the beginning and OnEnd at the end.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MovableController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler, IEndDragHandler
{
    static IMovable dragged, hovered;

    public static bool Dragging { get { return dragged != null; } }

    IMovable Movable { get { return GetComponent<IMovable>(); } }

    static GameObject Go(IMovable m)
    {
        return ((Component)m).gameObject;
    }

    public void OnPointerDown(PointerEventData ped)
    {
        IMovable m = Movable;
        if (dragged != null || m == null || !m.IsInteractable())
            return;
        dragged = m;
        hovered = null;
        m.OnStart();
    }

    public void OnPointerEnter(PointerEventData ped)
    {
        IMovable m = Movable;
        if (dragged == null || m == null || m == dragged || m.GetShiftID() != dragged.GetShiftID() || !m.IsInteractable())
            return;
        if (hovered != null)
            hovered.OnHoverEnd(Go(dragged));
        hovered = m;
        m.OnHoverStart(Go(dragged));
    }

    public void OnPointerExit(PointerEventData ped)
    {
        if (hovered != null && hovered == Movable)
        {
            hovered.OnHoverEnd(Go(dragged));
            hovered = null;
        }
    }

    public void OnDrag(PointerEventData ped)
    {
        if (hovered != null && dragged == Movable)
            hovered.OnHover(Go(dragged));
    }

    public void OnPointerUp(PointerEventData ped)
    {
        if (dragged == Movable)
            End();
    }

    public void OnEndDrag(PointerEventData ped)
    {
        if (dragged == Movable)
            End();
    }

    static void End()
    {
        IMovable d = dragged, h = hovered;
        dragged = hovered = null;
        if (h != null)
            h.OnDrop(Go(d));
        d.OnEnd();
    }
}
