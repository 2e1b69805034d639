/*
 * Shows its game object from Open only when the given list is non-empty; Close destroys every
 * object nested under container, then hides it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdditionalKeyboard : MonoBehaviour
{
    public Transform container;
    public void Open(List<RectTransform> rts)
    {
        if (rts.Count > 0)
        {
            gameObject.SetActive(true);
        }
    }
    public void Close()
    {
        foreach (Transform t in container.GetComponentsInChildren<Transform>())
        {
            // GetComponentsInChildren also returns container itself, which has to survive.
            if (t != container)
            {
                Destroy(t.gameObject);
            }
        }
        gameObject.SetActive(false);
    }
}
