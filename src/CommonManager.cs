/*
 * Frame-based deferred calls on a hidden runner object of the current scene, a maker of unique
 * names, and quitting the app.
 */
using System;
using System.Collections;
using UnityEngine;
using PELVIREX;

public static class CommonManager
{
    class Runner : MonoBehaviour { }

    static Runner runner;

    static Runner Host
    {
        get
        {
            if (runner == null)
                runner = new GameObject("CommonManager").AddComponent<Runner>();
            return runner;
        }
    }

    /// <summary>Calls repeatWhile now and then once a frame while it returns true; then calls then.</summary>
    public static void Coroutine(Func<bool> repeatWhile, VoidMethod then = null)
    {
        Host.StartCoroutine(Repeat(repeatWhile, then));
    }

    /// <summary>Calls action after the given number of frames (0: now).</summary>
    public static void Coroutine(VoidMethod action, int frames = 0)
    {
        Host.StartCoroutine(Delay(action, frames));
    }

    static IEnumerator Repeat(Func<bool> repeatWhile, VoidMethod then)
    {
        while (repeatWhile())
            yield return null;
        if (then != null)
            then();
    }

    static IEnumerator Delay(VoidMethod action, int frames)
    {
        for (int i = 0; i < frames; i++)
            yield return null;
        action();
    }

    public static string GetUniqueString()
    {
        return Guid.NewGuid().ToString("N");
    }

    public static void TurnOff()
    {
        Application.Quit();
    }
}
