/*
 * The base of a panel shown inside a view.
 */
using UnityEngine;

public class SubView : MonoBehaviour
{
    public virtual void Enable()
    {
        gameObject.SetActive(true);
    }

    public virtual void Disable()
    {
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }
}
