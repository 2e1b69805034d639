/*
 * Drag-and-drop handler that acts only on drop, passing this object and the drop target to the
 * main view's sentence bar Replace; every hover, start and end hook is empty and it is always
 * interactable.
 */
using UnityEngine;

public class TopBarReplace : MonoBehaviour, IMovable
{
    public void OnHover(GameObject target)
    {
    }

    public void OnHoverStart(GameObject target)
    {
    }

    public void OnHoverEnd(GameObject target)
    {
    }

    public void OnDrop(GameObject target)
    {
        View_Main.Instance.sentenceBar.Replace(this.gameObject, target);
    }

    public void OnStart()
    {
    }

    public bool IsInteractable()
    {
        return true;
    }

    public void OnEnd()
    {
    }


    public int GetShiftID()
    {
        return 3;
    }
}
