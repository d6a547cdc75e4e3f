using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    // Runs the game's player loop: boots scene 0 and steps the frames given (default 600).
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
            Scenes.Register();
            EngineHost.Start(0);
            EngineHost.Step(frames);
            EngineHost.Quit();
            Console.WriteLine("example: ran " + frames + " frames, active scene " + SceneManager.GetActiveScene().name);
            return 0;
        }
    }
}
