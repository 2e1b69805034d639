/*
 * Stand-in for the app's ContainerCascade (missing from src): a cascading list cleared when its
 * animator enters the hidden state (HiddenState).
 */
using UnityEngine;

public class ContainerCascade : MonoBehaviour
{
    public void Clear()
    {
        throw new System.NotImplementedException();
    }
}
