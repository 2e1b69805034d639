/*
 * Holds a callback field, but its 2D trigger handler does nothing.
 */
using PELVIREX;
using UnityEngine;
public class OnTriggerEnter : MonoBehaviour
{
    public ObjectMethod method;

    void OnTriggerEnter2D(Collider2D other)
    {
    }
}
