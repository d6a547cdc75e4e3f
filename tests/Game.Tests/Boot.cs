using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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

        // The game's static state as a new process has it: each test boot starts with these values, not with the last boot's.
        static readonly List<KeyValuePair<FieldInfo, object>> statics = new List<KeyValuePair<FieldInfo, object>>();

        static Boot()
        {
            Application.logMessageReceived += (text, stack, type) => Log.Add(type + ": " + text);
            foreach (Type t in typeof(Loader).Assembly.GetTypes())
                if (!t.ContainsGenericParameters && (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine") && !t.Namespace.StartsWith("TMPro")))
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.IsLiteral && !f.IsInitOnly)
                            statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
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
            foreach (KeyValuePair<FieldInfo, object> e in statics) e.Key.SetValue(null, e.Value);
            Application.internetReachability = NetworkReachability.NotReachable;
            Application.platform = RuntimePlatform.Android;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
        }

        // Steps frames until the given scene is the active one.
        public static void ToScene(int buildIndex)
        {
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == buildIndex, 1200), "scene " + buildIndex + " not reached");
            EngineHost.Step(120);
        }

        // Taps the home screen's settings button, which opens the settings plane.
        public static GameObject Settings()
        {
            Array.Find(UnityEngine.Object.FindObjectsOfType<PopupTypeButton>(), b => b.myType == PopupCanvas.PopupType.SETTING).FireClick();
            return PopupCanvas.Instance.settingPlane.gameObject;
        }

        // Plays this level from its button on the map: the play dialog's Play, into the game scene past its tutorial.
        public static GameplayController PlayFromTheMap(int level)
        {
            Find<MapWorldManager>().worlds[(level - 1) / 20].GetLevel(level).btn.onClick.Invoke();
            EngineHost.Step(2);
            Find<LevelSelectController>().PlayMenuUI.transform.Find("Play").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            ToScene(5);
            Find<NewBallHelper>()?.CloseTutorial();
            return Find<GameplayController>();
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }
    }
}
