/*
 * Pairs a title string with a VoidMethod callback and holds no logic.
 */
using PELVIREX;
using UnityEngine;
using UnityEngine.UI;

public class SimpleListElement
{
    public string title;
    public VoidMethod callback;
}
