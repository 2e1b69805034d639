/*
 * Deactivates its own GameObject when Disable is called, leaving other objects untouched.
 */
using UnityEngine;

public class SelfDisable : MonoBehaviour
{
    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
