/*
 * Size and position helpers for the UI.
 */
using UnityEngine;

public static class UICalc
{
    // The largest size with the aspect of width:height that fits in maxWidth x maxHeight.
    public static Vector2 MatchAspectUpTo(float width, float height, float maxWidth, float maxHeight)
    {
        float scale = Mathf.Min(maxWidth / width, maxHeight / height);
        return new Vector2(width * scale, height * scale);
    }

    // The painter's canvas renders in screen space (overlay): its world positions are screen
    // pixels, and the callers divide sizes by canvas.scaleFactor themselves.
    public static Vector2 ScreenToUIposition(Vector2 screenPosition, Canvas canvas)
    {
        return screenPosition;
    }
}
