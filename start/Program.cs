// The start: runs the app the way its users run it. Arguments: --demo for the demo build.
// Reads one command a line from standard input (click, type, key, hold, drag, wheel, swipe, scroll, frames,
// wait, show, quit) until quit, the input's end or the app's Application.Quit.
using System;
using System.Linq;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start(args.Contains("--demo"));
        Console.WriteLine(Host.Show());
        string line;
        while (!UnityEngine.Engine.quitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            var output = Host.Exec(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        Backend.BackendServer.Stop();
        return 0;
    }
}
