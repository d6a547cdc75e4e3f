/*
 * Runs the developer and editor tools. Tools are attached to the debug object that
 * Example.Scenes.DebugObjects receives in scene 0 at boot, and their OnGUI controls are driven
 * with EngineHost.TypeGUI and ClickGUI. Results are checked in saved levels, gems, files and log
 * lines. Editor tools work on a temporary copy of the map data made by MapCopy, with
 * Application.dataPath pointed at it. Dispose runs after every test and puts back static settings
 * the tools change. Application's fields are in the engine namespace, which Boot's static reset
 * skips.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

namespace Game.Tests
{
    // The developer tools: debug objects placed in scene 0 as a debug build does, clicked through their OnGUI.
    public class DevToolsTests : IDisposable
    {
        /// <summary>
        /// Relative to the Assets folder; the slashes at both ends let it be joined to a path and a
        /// file name by plain concatenation.
        /// </summary>
        const string MAP = "/Bubble Shooter Original/Resources/MapData/";

        // The tools change these statics; later tests get them back.
        public void Dispose()
        {
            WelrinorLog.SetLoggingLevel(WelrinorLog.LoggingLevel.DEBUG);
            AppConfig.TEST = false;
            Application.dataPath = null;
            Application.isPlaying = true;
        }

        static void Place(Action<GameObject> place, Action prefs = null)
        {
            // DebugObjects is set inside Home's prefs callback, after statics are reset and before
            // scene 0 starts, so the placer runs during this boot.
            Boot.Home(() => { prefs?.Invoke(); Example.Scenes.DebugObjects = place; });
        }

        // A click on a GUI label, after typing into the field-th text field when text is given.
        static void Tap(string label, string text = null, int field = 0)
        {
            // The text is typed before the click so the button reads it; field counts the window's
            // text fields from 0. The 5 frames let the action run.
            if (text != null) EngineHost.TypeGUI(text, field);
            EngineHost.ClickGUI(label);
            EngineHost.Step(5);
        }

        static int Max { get { return LevelPlayerPrefs.GetMaxUnlockedLevel(); } }

        static bool Logged(string part) { return Boot.Log.Any(l => l.Contains(part)); }

        [Fact]
        public void AudienceNetworkTestDevicesIncludeThisDevicesHashedId()
        {
            Place(go => go.AddComponent<FbAddTestDevices>());
            EngineHost.Step(2);
            // Expected ID: the MD5 of the device identifier's UTF-8 bytes, written as uppercase
            // hex.
            string hash = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier)));
            Assert.Contains("Log: AudienceNetwork.AdSettings.AddTestDevice " + hash, Boot.Log);
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void TesterWindowUnlocksLocksAndAddsGems()
        {
            Place(go => go.AddComponent<TestLevels>());
            // The first Unlock All does nothing (max stays 1) until "^" is tapped. After that it
            // unlocks 5000 levels and scores level 1 at 100, and Lock All drops back to 1 and
            // clears that score.
            Tap("Unlock All Level");
            Assert.Equal(1, Max);
            Tap("^");
            Tap("Unlock All Level");
            Assert.Equal(5000, Max);
            Assert.Equal(100, LevelPlayerPrefs.GetScore(1));
            Tap("Lock All Level");
            Assert.Equal(1, Max);
            Assert.Equal(0, LevelPlayerPrefs.GetScore(1));
            // Trace: Unlock Till 10 sets 10, and Unlock + 5 gives 15.
            Tap("Unlock Till", "10");
            Assert.Equal(10, Max);
            Tap("Unlock +", "5");
            Assert.Equal(15, Max);
            int gems = ItemManager.Gems;
            // The amount goes in the second text field, and the gems arrive over later frames, so
            // the test waits up to 600.
            Tap("Add Coins", "25", 1);
            Assert.True(EngineHost.RunUntil(() => ItemManager.Gems == gems + 25, 600));
            // After Close the window no longer acts, so Lock All leaves max at 15.
            Tap("Close");
            Tap("Lock All Level");
            Assert.Equal(15, Max);
        }

        [Fact]
        public void GotoLevelPlaysItFromTheMapAfterFreshStartWipedTheSaves()
        {
            // The "seen" key saved before boot is gone after freshStart, and gotoLevel 12 makes 12
            // the max, so Play leads straight to level 12 in scene 5.
            Place(go => { TestLevels t = go.AddComponent<TestLevels>(); t.gotoLevel = 12; t.freshStart = true; },
                () => PlayerPrefs.SetInt("seen", 1));
            Assert.False(PlayerPrefs.HasKey("seen"));
            Assert.Equal(12, Max);
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(5);
            Assert.Equal(12, GlobalData.GetCurrentLevel());
        }

        [Fact]
        public void GuiDebugObjectsDoWhatTheirButtonsSay()
        {
            // A temp folder replaces the remote host prefix of the config path, so the cloud tool
            // works on a local mirror. The "old" content marks the file that should be replaced.
            string s3 = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N")) + "/";
            string mirror = Communicator.LEVEL_CONFIG_FOLDER_PATH.Replace("https://data.example/", s3) + "GameLevelsConfig.csv";
            Directory.CreateDirectory(Path.GetDirectoryName(mirror));
            File.WriteAllText(mirror, "old");
            Place(go =>
            {
                go.AddComponent<TestButton>();
                go.AddComponent<TestLevelsCloudConfig>().localFilePath = s3;
                go.AddComponent<TestUnlockUI>();
                go.AddComponent<LingoText>();
                go.AddComponent<TestUnbiasedTIme>();
                go.AddComponent<TestPlayerPrefs>();
            });
            // A campaign hit is logged during boot by one of the placed components.
            Assert.True(Logged("GA hit: Campaign source=source name=campaign"));
            // REAL switches test mode on in AppConfig and the saved "test" flag, and unlocks all
            // 5000 levels.
            Tap("REAL");
            Assert.True(AppConfig.TEST);
            Assert.True(WelrinorPlayerPrefs.GetBool("test", false));
            Assert.Equal(5000, Max);

            // TestLocalNow loads the config from the mirror, giving 5000 entries. CopyS3Local then
            // rewrites the mirror and keeps the previous "old" content in exactly one file whose
            // name contains "- ".
            Tap("TestLocalNow");
            Assert.True(WelrinorSingleton<LevelsConfigDownloader>.Instance.CanLoadFromCloud);
            Assert.Equal(5000, GlobalData.LevelConfigDataMap.Count);
            Tap("CopyS3Local");
            Assert.StartsWith("version 1", File.ReadAllText(mirror));
            Assert.Equal("old", File.ReadAllText(Directory.GetFiles(Path.GetDirectoryName(mirror), "*- *").Single()));

            // Witches unlocks a character theme and brings up the unlock popup.
            Tap("Witches");
            Assert.True(Logged("Unlocking character theme"));
            Assert.NotNull(Boot.Find<UnlockUI>());

            // Each tap on the language button picks EN, ZH or FR, and the home labels follow.
            Dictionary<string, string> play = new Dictionary<string, string> { { "EN", "Play" }, { "ZH", "开始" }, { "FR", "Jouer" } };
            HashSet<string> picked = new HashSet<string>();
            // The language button's label is the current code, and its order is not fixed. Tapping
            // is repeated up to 20 times until all three codes have been seen, and after each tap
            // the home Play label must match the new language.
            for (int i = 0; i < 20 && picked.Count < 3; i++)
            {
                Tap(WelrinorSingleton<TextStrings>.Instance.LanguageCode);
                string language = WelrinorSingleton<TextStrings>.Instance.LanguageCode;
                Assert.Equal(play[language], GameObject.Find("PlayLabel").GetComponent<Text>().text);
                picked.Add(language);
            }
            Assert.Equal(3, picked.Count);

            // The PlayerPrefs button writes "sco999" and removes "test".
            Tap("PlayerPrefs");
            Assert.True(PlayerPrefs.HasKey("sco999"));
            Assert.False(PlayerPrefs.HasKey("test"));
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void StartedDebugObjectsRunTheirChecks()
        {
            // Filled in by the placer during boot so the test can inspect the mover afterwards.
            MoveMe mover = null;
            Place(go =>
            {
                foreach (Type t in new[] { typeof(TestJsonConvert), typeof(JsonTest), typeof(TestDummy), typeof(DebugConsoleManager), typeof(FbAddTestDevices), typeof(LoadTimeCounter), typeof(LTTest) })
                    go.AddComponent(t);
                mover = new GameObject("Mover", typeof(CanvasGroup), typeof(MoveMe)).GetComponent<MoveMe>();
                mover.transform.SetParent(go.transform);
                new GameObject("Particles").transform.SetParent(mover.transform);
            }, () => PlayerPrefs.SetString("ttt", "{\"val3\":\"saved\"}"));
            Assert.True(Logged("TestJsonConvert: True : After"));
            Assert.True(Logged("Read val = [MyObj3: val3=saved, obj1=[MyObj1: val1=val1]"));
            Assert.True(Logged("AudienceNetwork.AdSettings.AddTestDevice YOUR_TEST_DEVICE_HASH_2"));
            Assert.True(EngineHost.RunUntil(() => Boot.Find<RateDialogUI>() != null, 120), "rate dialog not prompted");
            // A rate dialog is expected to appear within 120 frames.
            Assert.Equal("0", mover.counter.text);

            // With the log cleared, a debug message no longer reaches it, because a placed
            // component changed the logging level; Dispose resets it. The 60 stepped frames are
            // then reported as a time of 1.
            Boot.Log.Clear();
            WelrinorLog.Dbg("muted");
            LoadTimeCounter.Instance.StartTime();
            EngineHost.Step(60);
            LoadTimeCounter.Instance.StopTime();
            Assert.False(Logged("muted"));
            Assert.True(Logged("Time taken = 1"));

            // The coroutines log on their first frames; after the object is deactivated and the
            // log cleared, no further output appears.
            TestStopCoroutines cor = new GameObject("Coroutines", typeof(TestStopCoroutines)).GetComponent<TestStopCoroutines>();
            EngineHost.Step(2);
            Assert.True(Logged("1 --- Cor 1 ----"));
            cor.gameObject.SetActive(false);
            Boot.Log.Clear();
            EngineHost.Step(2);
            Assert.False(Logged("--- Cor"));
        }

        // A copy of the data folder with the shipped config and a file for each level the tool reads.
        static string MapCopy(string[] rows)
        {
            // Each level file from 51 to 1900 holds its own number, so after a shuffle its content
            // tells where it came from.
            string assets = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"), "Assets");
            Directory.CreateDirectory(assets + MAP + "Levels");
            File.WriteAllLines(assets + MAP + "GameLevelsConfig.csv", rows);
            for (int i = 51; i <= 1900; i++) File.WriteAllText(assets + MAP + "Levels/config_level_data_" + i + ".txt", i.ToString());
            Application.dataPath = assets;
            return assets + MAP;
        }

        static string[] Rows()
        {
            return File.ReadAllLines(Application.dataPath + MAP + "GameLevelsConfig.csv");
        }

        [Fact]
        public void LevelShuffleDryRunLogsEachBatchAndWritesNothing()
        {
            Boot.Home();
            // Rows are read from the shipped data before dataPath is redirected to the copy.
            string[] rows = Rows();
            string map = MapCopy(rows);
            new GameObject("Shuffle", typeof(EditorLevelShuffle));
            EngineHost.Step(2);
            // A dry run logs each 50-level batch from [51, 100] to [1851, 1900] yet leaves the
            // config and file 52 unchanged.
            Assert.True(Logged("Shuffling [51 , 100]"));
            Assert.True(Logged("Shuffling [1851 , 1900]"));
            Assert.True(Logged("---- Done -----"));
            Assert.True(Logged(" [1899] Processing level: 1899,"));
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
            Assert.Equal(rows, File.ReadAllLines(map + "GameLevelsConfig.csv"));
            Assert.Equal("52", File.ReadAllText(map + "Levels/config_level_data_52.txt"));
        }

        [Fact]
        public void LevelShuffleMovesEachLevelFileWithItsConfigRowInsideItsBatch()
        {
            Boot.Home();
            string[] rows = Rows();
            string map = MapCopy(rows);
            // isDryRun is cleared before the first step, so the tool's first run writes files.
            new GameObject("Shuffle", typeof(EditorLevelShuffle)).GetComponent<EditorLevelShuffle>().isDryRun = false;
            EngineHost.Step(2);
            string[] after = File.ReadAllLines(map + "GameLevelsConfig.csv");
            // Config row for level L sits at index L + 1. Rows up to level 50 and after level 1900
            // must be untouched.
            Assert.Equal(rows.Take(52), after.Take(52));
            Assert.Equal(rows.Skip(1902), after.Skip(1902));
            List<int> moved = new List<int>();
            for (int level = 51; level <= 1900; level++)
            {
                int from = int.Parse(File.ReadAllText(map + "Levels/config_level_data_" + level + ".txt"));
                // Files move only within their 50-level batch. Example: level 75 and source 60
                // both give (n − 1) / 50 = 1.
                Assert.Equal((level - 1) / 50, (from - 1) / 50);
                // The row moves with its file and is renumbered. Example: from = 60 takes rows[61]
                // "60,…", drops "60", and puts the new level number in front.
                Assert.Equal(level + rows[from + 1].Substring(from.ToString().Length), after[level + 1]);
                // Levels that are multiples of 100 keep their own file.
                if (level % 100 == 0) Assert.Equal(level, from);
                moved.Add(from);
            }
            // 1850 distinct sources make the result a permutation, and it must differ from the
            // original order.
            Assert.Equal(1850, moved.Distinct().Count());
            Assert.NotEqual(Enumerable.Range(51, 1850), moved);
        }

        [Fact]
        public void EditModeToolsTurnMapImagesIntoSpritesAndSetTheirLayer()
        {
            // The spawner is added to an inactive object so its setup can run when the object is
            // activated with isPlaying false, as in edit mode.
            Boot.Home();
            GameObject output = new GameObject("Sprites");
            new GameObject("Old").transform.SetParent(output.transform);
            GameObject tool = new GameObject("Map");
            tool.SetActive(false);
            EditorSpawnSprites spawner = tool.AddComponent<EditorSpawnSprites>();
            spawner.parent = output.transform;
            // CLEAN removes the old child of the output, so only the new sprite remains.
            spawner.CLEAN = true;
            GameObject world = new GameObject("World");
            world.transform.SetParent(tool.transform);
            GameObject frame = new GameObject("Frame");
            frame.transform.SetParent(world.transform);
            Image image = new GameObject("Sprite7", typeof(Image)).GetComponent<Image>();
            image.transform.SetParent(frame.transform);
            image.sprite = Resources.Load<Sprite>("Map/Sprite7");
            Application.isPlaying = false;
            tool.SetActive(true);
            // isPlaying is set back right after activation; Dispose also restores it.
            Application.isPlaying = true;

            Transform made = output.transform.GetChild(0);
            Assert.Equal(1, output.transform.childCount);
            // The image's sprite becomes a SpriteRenderer child named "WorldSprite07" at scale
            // 1.23. The source Image is removed and the tool removes itself.
            Assert.Equal("WorldSprite07", made.name);
            Assert.Same(image.sprite, made.GetComponent<SpriteRenderer>().sprite);
            Assert.Equal(1.23f * Vector3.one, made.localScale);
            Assert.Null(frame.transform.GetChild(0).GetComponent<Image>());
            Assert.Null(tool.GetComponent<EditorSpawnSprites>());

            SetSpriterSortingLayer layer = output.AddComponent<SetSpriterSortingLayer>();
            // updateNow makes the component set the sorting layer on its next frame and then clear
            // the flag.
            layer.updateNow = true;
            EngineHost.Step(2);
            Assert.Equal("Animals", made.GetComponent<SpriteRenderer>().sortingLayerName);
            Assert.False(layer.updateNow);
        }
    }
}
