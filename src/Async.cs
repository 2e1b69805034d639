/*
 * Runs work off the main thread and hands its result to the callback on the main thread.
 */
using System;
using System.Threading;
using UnityEngine;
using PELVIREX;

public static class Async
{
    /// <summary>callback(operation(parameter)) on the main thread; if the operation throws, the exception is logged
    /// and callback(null) runs.</summary>
    public static void OperationToDo(Func<object, object> operation, object parameter, ObjectMethod callback)
    {
        Engine.Track(System.Threading.Tasks.Task.Run(delegate ()
        {
            object result = null;
            Exception error = null;
            try
            {
                result = operation(parameter);
            }
            catch (Exception e)
            {
                error = e;
            }
            Engine.Post(delegate ()
            {
                if (error != null)
                    Debug.LogException(error);
                if (callback != null)
                    callback(result);
            });
        }));
    }
}
