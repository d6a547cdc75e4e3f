using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Boots the example's scene table as the player starts the game, on a fresh save folder.
    public static class Boot
    {
        public static readonly List<string> Log = new List<string>();

        static Boot()
        {
            Application.logMessageReceived += (text, stack, type) => Log.Add(type + ": " + text);
        }

        // A new install (or, with prefs, a player whose saved values are these), booted to the home screen.
        public static void Home(Action prefs = null)
        {
            Fresh();
            prefs?.Invoke();
            Log.Clear();
            Example.Scenes.Register();
            EngineHost.Start(0);
            Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<HomeCanvas>() != null
                && UnityEngine.Object.FindObjectOfType<Loader>() == null, 1200), "home screen not reached");
        }

        // A new process on a fresh save folder.
        public static void Fresh()
        {
            EngineHost.Reset();
            // CoinManager's quit flag (set by its destroy above) would outlive the boot: the engine runs one boot a process.
            typeof(CoinManager).GetField("applicationIsQuitting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
        }

        // Steps frames until the given scene is the active one.
        public static void ToScene(int buildIndex)
        {
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == buildIndex, 1200), "scene " + buildIndex + " not reached");
            EngineHost.Step(120);
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }
    }
}
