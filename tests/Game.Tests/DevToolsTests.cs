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
            Boot.Home(() => { prefs?.Invoke(); Example.Scenes.DebugObjects = place; });
        }

        // A click on a GUI label, after typing into the field-th text field when text is given.
        static void Tap(string label, string text = null, int field = 0)
        {
            if (text != null) EngineHost.TypeGUI(text, field);
            EngineHost.ClickGUI(label);
            EngineHost.Step(5);
        }

        static int Max { get { return LevelPlayerPrefs.GetMaxUnlockedLevel(); } }

        static bool Logged(string part) { return Boot.Log.Any(l => l.Contains(part)); }

        [Fact]
        public void TesterWindowUnlocksLocksAndAddsGems()
        {
            Place(go => go.AddComponent<TestLevels>());
            Tap("Unlock All Level");
            Assert.Equal(1, Max);
            Tap("^");
            Tap("Unlock All Level");
            Assert.Equal(5000, Max);
            Assert.Equal(100, LevelPlayerPrefs.GetScore(1));
            Tap("Lock All Level");
            Assert.Equal(1, Max);
            Assert.Equal(0, LevelPlayerPrefs.GetScore(1));
            Tap("Unlock Till", "10");
            Assert.Equal(10, Max);
            Tap("Unlock +", "5");
            Assert.Equal(15, Max);
            int gems = ItemManager.Gems;
            Tap("Add Coins", "25", 1);
            Assert.True(EngineHost.RunUntil(() => ItemManager.Gems == gems + 25, 600));
            Tap("Close");
            Tap("Lock All Level");
            Assert.Equal(15, Max);
        }

        [Fact]
        public void GotoLevelPlaysItFromTheMapAfterFreshStartWipedTheSaves()
        {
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
            Assert.True(Logged("GA hit: Campaign source=source name=campaign"));
            Tap("REAL");
            Assert.True(AppConfig.TEST);
            Assert.True(WelrinorPlayerPrefs.GetBool("test", false));
            Assert.Equal(5000, Max);

            Tap("TestLocalNow");
            Assert.True(WelrinorSingleton<LevelsConfigDownloader>.Instance.CanLoadFromCloud);
            Assert.Equal(360, GlobalData.LevelConfigDataMap.Count);
            Tap("CopyS3Local");
            Assert.StartsWith("version 1", File.ReadAllText(mirror));
            Assert.Equal("old", File.ReadAllText(Directory.GetFiles(Path.GetDirectoryName(mirror), "*- *").Single()));

            Tap("Witches");
            Assert.True(Logged("Unlocking character theme"));
            Assert.NotNull(Boot.Find<UnlockUI>());

            string language = WelrinorSingleton<TextStrings>.Instance.LanguageCode;
            Assert.Contains(language, new[] { "EN", "ZH", "FR" });
            Tap(language);
            Assert.Contains(WelrinorSingleton<TextStrings>.Instance.LanguageCode, new[] { "EN", "ZH", "FR" });

            Tap("PlayerPrefs");
            Assert.True(PlayerPrefs.HasKey("sco999"));
            Assert.False(PlayerPrefs.HasKey("test"));
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void StartedDebugObjectsRunTheirChecks()
        {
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
            Assert.Equal("0", mover.counter.text);

            Boot.Log.Clear();
            WelrinorLog.Dbg("muted");
            LoadTimeCounter.Instance.StartTime();
            EngineHost.Step(60);
            LoadTimeCounter.Instance.StopTime();
            Assert.False(Logged("muted"));
            Assert.True(Logged("Time taken = 1"));

            TestStopCoroutines cor = new GameObject("Coroutines", typeof(TestStopCoroutines)).GetComponent<TestStopCoroutines>();
            EngineHost.Step(2);
            Assert.True(Logged("1 --- Cor 1 ----"));
            cor.gameObject.SetActive(false);
            Boot.Log.Clear();
            EngineHost.Step(2);
            Assert.False(Logged("--- Cor"));
        }

        // A copy of the data folder with levels 1..350 (whole batches) in the config and a file for each level the tool reads.
        static string MapCopy(string[] rows)
        {
            string assets = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"), "Assets");
            Directory.CreateDirectory(assets + MAP + "Levels");
            File.WriteAllLines(assets + MAP + "GameLevelsConfig.csv", rows);
            for (int i = 51; i <= 1900; i++) File.WriteAllText(assets + MAP + "Levels/config_level_data_" + i + ".txt", i.ToString());
            Application.dataPath = assets;
            return assets + MAP;
        }

        static string[] Rows()
        {
            return File.ReadAllLines(Application.dataPath + MAP + "GameLevelsConfig.csv").Take(352).ToArray();
        }

        [Fact]
        public void LevelShuffleDryRunLogsEachBatchAndWritesNothing()
        {
            Boot.Home();
            string[] rows = Rows();
            string map = MapCopy(rows);
            new GameObject("Shuffle", typeof(EditorLevelShuffle));
            EngineHost.Step(2);
            Assert.True(Logged("Shuffling [51 , 100]"));
            Assert.True(Logged("Shuffling [1851 , 1900]"));
            Assert.True(Logged("---- Done -----"));
            Assert.Equal(rows, File.ReadAllLines(map + "GameLevelsConfig.csv"));
            Assert.Equal("52", File.ReadAllText(map + "Levels/config_level_data_52.txt"));
        }

        [Fact]
        public void LevelShuffleMovesEachLevelFileWithItsConfigRowInsideItsBatch()
        {
            Boot.Home();
            string[] rows = Rows();
            string map = MapCopy(rows);
            new GameObject("Shuffle", typeof(EditorLevelShuffle)).GetComponent<EditorLevelShuffle>().isDryRun = false;
            EngineHost.Step(2);
            string[] after = File.ReadAllLines(map + "GameLevelsConfig.csv");
            Assert.Equal(rows.Take(52), after.Take(52));
            List<int> moved = new List<int>();
            for (int level = 51; level <= 350; level++)
            {
                int from = int.Parse(File.ReadAllText(map + "Levels/config_level_data_" + level + ".txt"));
                Assert.Equal((level - 1) / 50, (from - 1) / 50);
                Assert.Equal(level + rows[from + 1].Substring(from.ToString().Length), after[level + 1]);
                if (level % 100 == 0) Assert.Equal(level, from);
                moved.Add(from);
            }
            Assert.Equal(300, moved.Distinct().Count());
            Assert.NotEqual(Enumerable.Range(51, 300), moved);
        }

        [Fact]
        public void EditModeToolsTurnMapImagesIntoSpritesAndSetTheirLayer()
        {
            Boot.Home();
            GameObject output = new GameObject("Sprites");
            new GameObject("Old").transform.SetParent(output.transform);
            GameObject tool = new GameObject("Map");
            tool.SetActive(false);
            EditorSpawnSprites spawner = tool.AddComponent<EditorSpawnSprites>();
            spawner.parent = output.transform;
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
            Application.isPlaying = true;

            Transform made = output.transform.GetChild(0);
            Assert.Equal(1, output.transform.childCount);
            Assert.Equal("WorldSprite07", made.name);
            Assert.Same(image.sprite, made.GetComponent<SpriteRenderer>().sprite);
            Assert.Equal(1.23f * Vector3.one, made.localScale);
            Assert.Null(frame.transform.GetChild(0).GetComponent<Image>());
            Assert.Null(tool.GetComponent<EditorSpawnSprites>());

            SetSpriterSortingLayer layer = output.AddComponent<SetSpriterSortingLayer>();
            layer.updateNow = true;
            foreach (Type t in new[] { typeof(EditoThemeTester), typeof(EditoVerifyBirdCounting), typeof(EditoLevelsDifficultyFixer), typeof(EditoErrorCheck) })
                output.AddComponent(t);
            EngineHost.Step(2);
            Assert.Equal("Animals", made.GetComponent<SpriteRenderer>().sortingLayerName);
            Assert.False(layer.updateNow);
            Assert.Same(output.GetComponent<EditoThemeTester>(), EditoThemeTester.Instance);
        }
    }
}
