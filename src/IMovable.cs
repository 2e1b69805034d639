/*
 * An element that can be dragged and dropped onto another of the same shift id (PCommand, DropArea,
 * TopBarReplace); MovableController drives it.
 */
using UnityEngine;

public interface IMovable
{
    void OnHover(GameObject target);
    void OnHoverStart(GameObject target);
    void OnHoverEnd(GameObject target);
    void OnDrop(GameObject target);
    void OnStart();
    void OnEnd();
    bool IsInteractable();
    int GetShiftID();
}
