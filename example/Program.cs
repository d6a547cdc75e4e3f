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
            // A second argument places the debug objects it names in scene 0 (e.g. TestLevels,TestButton).
            if (args.Length > 1) Scenes.DebugObjects = go => { foreach (string n in args[1].Split(',')) go.AddComponent(Type.GetType(n + ", Game", true)); };
            Scenes.Register();
            // The run's log shows each scene as it loads.
            SceneManager.sceneLoaded += (scene, mode) => Debug.Log("example: scene " + scene.buildIndex + " (" + scene.name + ") loaded, " + mode);
            EngineHost.Start(0);
            EngineHost.Step(frames);
            EngineHost.Quit();
            Console.WriteLine("example: ran " + frames + " frames, active scene " + SceneManager.GetActiveScene().name);
            return 0;
        }
    }
}
