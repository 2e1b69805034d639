/*
 * Stand-in for the app's ScrollRectNested (missing from src): a scroll view inside another one
 * (parentScrollRect).
 */
using UnityEngine.UI;

public class ScrollRectNested : ScrollRect
{
    public ScrollRect parentScrollRect;
}
