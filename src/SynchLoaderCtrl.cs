/*
 * Stand-in for the app's SynchLoaderCtrl (missing from src): the non-modal indicator of the data
 * synchronisation (files downloaded of all).
 */
public static class SynchLoaderCtrl
{
    public static void Stop()
    {
        throw new System.NotImplementedException();
    }

    public static void Log(string message, int current, int all)
    {
        throw new System.NotImplementedException();
    }
}
