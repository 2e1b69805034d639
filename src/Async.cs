/*
 * Runs work off the main thread and hands its result to the callback on the main thread.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using PELVIREX;

public static class Async
{
    // Runs the coroutines that wait for the work; it outlives scene loads.
    class Runner : MonoBehaviour { }
    static Runner runner;

    /// <summary>callback(operation(parameter)) on the main thread; if the operation throws, the exception is logged
    /// and callback(null) runs.</summary>
    public static void OperationToDo(Func<object, object> operation, object parameter, ObjectMethod callback)
    {
        Task<object> task = Task.Run(() => operation(parameter));
        if (runner == null)
        {
            runner = new GameObject("Async").AddComponent<Runner>();
            UnityEngine.Object.DontDestroyOnLoad(runner.gameObject);
        }
        runner.StartCoroutine(Finish(task, callback));
    }

    static IEnumerator Finish(Task<object> task, ObjectMethod callback)
    {
        yield return new WaitUntil(() => task.IsCompleted);
        if (task.IsFaulted)
            Debug.LogException(task.Exception.InnerException);
        if (callback != null)
            callback(task.IsFaulted ? null : task.Result);
    }
}
