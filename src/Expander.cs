/*
 * A panel that the user resizes by dragging its pin (PinController) on the given side.
 */
using UnityEngine;

public class Expander : MonoBehaviour
{
    public enum SideType
    {
        Left
    }

    public SideType side;
    public PinController pin;

    void Start()
    {
        pin.Initialize(GetComponent<RectTransform>(), side);
    }
}
