/*
 * A cascading list whose items are its children; cleared (the items destroyed) when its animator enters the
 * hidden state (HiddenState).
 */
using UnityEngine;

public class ContainerCascade : MonoBehaviour
{
    public void Clear()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
            Destroy(transform.GetChild(i).gameObject);
    }
}
