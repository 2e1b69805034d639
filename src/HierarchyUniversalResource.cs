using PELVIREX;
using UnityEngine;

public class HierarchyUniversalResource
{
    public VoidMethod vm;
    public Sprite s;
    public string title = "";
    public string size = "";
}
