/*
 * Plain data holder pairing a click callback with a sprite, a title and a size text.
 */
using PELVIREX;
using UnityEngine;

public class HierarchyUniversalResource
{
    public VoidMethod vm;
    public Sprite sprite;
    public string title = "";
    public string size = "";
}
