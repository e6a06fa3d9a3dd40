using System;
using UnityEngine;

// Starts the game at Top, runs one command per stdin line until its end (or Application.Quit), then quits.
public static class Program
{
    public static int Main()
    {
        Host.Start();
        string line;
        while (!FrameRunner.QuitRequested && (line = Console.ReadLine()) != null)
            Host.Execute(line);
        FrameRunner.SendQuit();
        return 0;
    }
}
