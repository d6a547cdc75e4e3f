// Stand-in for the Unity engine (UnityEngine.Application, Screen, SystemInfo): the device and app facts the game reads; a host or test may set them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
        public static int targetFrameRate = -1;
        public static string version = "1.0";
        // The build's package name (the engine's default for a new project).
        public static string identifier = "com.Company.ProductName";
        public static bool isEditor { get { return false; } }
        // A host sets it false to run [ExecuteInEditMode] tools as the editor does outside play mode.
        public static bool isPlaying = true;

        // What OpenURL opened and whether Quit was called, for hosts and tests.
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitCalled;

        static string dataDir, persistentDir, cacheDir;

        // The repo's Assets folder: next to Game.csproj above the running program.
        public static string dataPath
        {
            get
            {
                if (dataDir == null)
                {
                    string dir = AppContext.BaseDirectory;
                    while (dir != null && !File.Exists(Path.Combine(dir, "Game.csproj"))) dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
                    dataDir = (dir ?? Directory.GetCurrentDirectory()).TrimEnd('/', '\\') + "/Assets";
                }
                return dataDir;
            }
            set { dataDir = value; }
        }

        public static string persistentDataPath
        {
            get { return persistentDir ?? (persistentDir = TempDir("persistent")); }
            set { persistentDir = value; PlayerPrefs.Reload(); }
        }

        public static string temporaryCachePath
        {
            get { return cacheDir ?? (cacheDir = TempDir("cache")); }
            set { cacheDir = value; }
        }

        static string TempDir(string kind)
        {
            string dir = Path.Combine(Path.GetTempPath(), "GameData", kind);
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            QuitCalled = true;
            Debug.Log("Application.Quit");
        }

        // Stack traces are not filtered here.
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class SystemInfo
    {
        // This device's id (Android's ANDROID_ID).
        public static string deviceUniqueIdentifier = "5f2b8c1e9a4d7036";
    }
}
