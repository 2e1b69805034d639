// Stands in for the app's own interface IMovable (missing from the first commit): an element that can be
// dragged and dropped onto another (PCommand, DropArea, TopBarReplace declare these members).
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
