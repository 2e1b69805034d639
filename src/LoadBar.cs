/*
 * The modal "loading" bar: each Run adds a message, Stop(message) ends that one and Stop() ends
 * them all.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LoadBar
{
    static List<string> running = new List<string>();

    public static void Run(string message)
    {
        running.Add(message);
        Debug.Log("LoadBar: " + message);
    }

    public static void Stop(string message = null)
    {
        if (message == null)
            running.Clear();
        else
            running.Remove(message);
    }

    public static bool IsActive()
    {
        return running.Count > 0;
    }

    /// <summary>
    /// Replaces the text shown under the bar (progress of the running operation).
    /// </summary>
    public static void LogOperation(string message)
    {
        Debug.Log("LoadBar: " + message);
    }
}
