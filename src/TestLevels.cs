/*
 * Offers editor and tester controls for level progress: clearing saved prefs, unlocking or locking
 * ranges of levels, jumping straight into a chosen level once the map scene loads, and adding
 * gems. The inspector flags act at Awake, at Start and on scene load. A collapsible OnGUI window
 * exposes the same unlock, lock and gem actions at runtime. Progress is written through
 * LevelPlayerPrefs, and the current maximum is read back from UnlockManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Welrinor;

public class TestLevels : MonoBehaviour
{
    public bool unlock ;
    public int unlockTill;
    public bool lockAll;
    public bool freshStart ;
    public int gotoLevel ;
    /// <summary>
    /// Set once the jump to gotoLevel has been performed, so later loads of the map scene do not
    /// start the level again.
    /// </summary>
    bool gotoCompleted ;

    void Awake()
    {
        // Runs in Awake, so saved prefs and downloaded images are cleared before any Start code
        // reads them.
        if (freshStart)
        {
            PlayerPrefs.DeleteAll();
            WelrinorSingleton<DownloadImage>.Instance.Clear();
        }
    }

    // Use this for initialization
    void Start()
    {
        if (unlock || gotoLevel > 0)
        {
            // The unlock waits 0.2 seconds. A nonzero gotoLevel takes precedence over unlockTill,
            // so gotoLevel 12 with unlockTill 40 unlocks levels 0 to 12 only.
            LeanTween.delayedCall(0.2f, () =>
            {
                if (gotoLevel> 0)
                {
                    UnlockAllLevels(gotoLevel);
                }
                else
                {
                    UnlockAllLevels(unlockTill);
                }
            });
        }

        if (lockAll)
        {
            // LockAllLevels runs immediately, before the delayed unlock above, so with both flags
            // set the levels end up unlocked.
            LockAllLevels();
        }

        // Removing the handler before adding it keeps a single subscription even if Start runs
        // again on this object.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded ;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Fires only for the map scene, only once, and only when gotoLevel lies in 1..MAXLEVEL.
        if (gotoCompleted == false && scene.buildIndex == Constants.Levels.MAP && gotoLevel > 0 && gotoLevel <= LevelSelectController.MAXLEVEL)
        {
            gotoCompleted = true;
            LevelSelectController.LastVisit = gotoLevel;
            UnlockAllLevels(gotoLevel);
            LevelSelectController controller = FindObjectOfType<LevelSelectController>();
            if (controller != null)
            {
                // QueuedLevel is set before PlayGame so the controller starts the chosen level
                // rather than another one.
                LevelSelectController.QueuedLevel = gotoLevel;
                controller.PlayGame();
            }
        }
    }

    void UnlockAllLevels(int max = LevelSelectController.MAXLEVEL)
    {
        float startTime = Time.realtimeSinceStartup;
        Debug.Log("Editor: UnlockAllLevels");
        // Counts down from max to 0 inclusive, so max 10 marks 11 levels (0 to 10) as unlocked,
        // each with score 100.
        for (int ctr = max; ctr >= 0; ctr--)
        {
            LevelPlayerPrefs.SetUnlock(ctr);
            LevelPlayerPrefs.SetScore(ctr, 100);
        }
        Debug.Log("Editor: " + WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked + " : Done : " + (Time.realtimeSinceStartup - startTime));
    }

    void Unlock(int num)
    {
        // Example: with MaxLevelUnlocked 5 and num 3, levels 8 down to 5 are unlocked. The upper
        // end is capped at MAXLEVEL.
        int max = Mathf.Min(LevelSelectController.MAXLEVEL, WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked + num);
        for (int ctr = max; ctr >= WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked; ctr--)
        {
            LevelPlayerPrefs.SetUnlock(ctr);
            LevelPlayerPrefs.SetScore(ctr, 100);
        }
    }

    void Lock(int num)
    {
        // Example: with MaxLevelUnlocked 9 and num 4, levels 5 through 9 lose their unlock and
        // score. The lower end never goes below 1.
        int max = Mathf.Max(1,WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked-  num);
        for (int ctr = max; ctr <= WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked; ctr++)
        {
            LevelPlayerPrefs.DeleteUnlock(ctr);
            LevelPlayerPrefs.DeleteScore(ctr);
        }
    }

    void LockAllLevels(int max = LevelSelectController.MAXLEVEL)
    {
        // Deletes the unlock and score entries for levels 0 to max inclusive.
        for (int ctr = 0; ctr <= max; ctr++)
        {
            LevelPlayerPrefs.DeleteUnlock(ctr);
            LevelPlayerPrefs.DeleteScore(ctr);
        }
    }

    bool showDebugControls;

    private void OnGUI()
    {
        // The tester window takes 90% of the screen width and 20% of its height, centred on the
        // screen.
        int width = Mathf.RoundToInt(Screen.width * 0.9f);
        int height = Mathf.RoundToInt(Screen.height * 0.2f);
        if (showDebugControls)
        {
            GUI.Window(0,
                new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height),
                TesterToolWindow, "Tester Tool");
        }
        else
        {
            // While collapsed, a narrow "^" button at the right edge reopens the window.
            if (GUI.Button(new Rect(Screen.width - Screen.width / 8, Screen.height / 2 - height / 36, Screen.width / 8, Screen.height / 18), "^"))
            {
                showDebugControls = true;
            }
        }

    }

    Vector2 scrollPosition;
    string levels = "0";
    string coins = "0";

    void TesterToolWindow(int windowId)
    {
        int width = Mathf.RoundToInt(Screen.width / 8);
        int height = Mathf.RoundToInt(Screen.height / 18);

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Unlock All Level", GUILayout.Width(width), GUILayout.Height(height)))
        {
            UnlockAllLevels();
        }
        if (GUILayout.Button("Lock All Level", GUILayout.Width(width), GUILayout.Height(height)))
        {
            LockAllLevels();
        }

        GUILayout.BeginVertical(GUILayout.Width(width), GUILayout.Height(height * 3));
        {
            levels = GUILayout.TextField(levels, GUILayout.Width(width), GUILayout.Height(height));
            if (GUILayout.Button("Unlock Till", GUILayout.Width(width), GUILayout.Height(height)))
            {
                int num = 0;
                // A failed parse leaves num at 0.
                int.TryParse(levels, out num);
                // All levels are locked first, then Unlock(num - 1) counts up from the reset
                // maximum. Typing 10 therefore requests nine levels above that maximum.
                LockAllLevels();
                Unlock(num - 1);
            }
            if (GUILayout.Button("Unlock +", GUILayout.Width(width), GUILayout.Height(height)))
            {
                int num = 0;
                int.TryParse(levels, out num);
                Unlock(num);
            }
        }
        GUILayout.EndVertical();

        GUILayout.BeginVertical(GUILayout.Width(width), GUILayout.Height(height * 2));
        {
            coins = GUILayout.TextField(coins, GUILayout.Width(width), GUILayout.Height(height));
            if (GUILayout.Button("Add Coins", GUILayout.Width(width), GUILayout.Height(height)))
            {
                int num = 0;
                int.TryParse(coins, out num);
                // The "Add Coins" field is passed to AddGems as a gem count. A non-numeric entry
                // adds 0.
                WelrinorSingleton<GiftManager>.Instance.AddGems(num, ReasonLabel.Unknown);
            }
        }
        GUILayout.EndVertical();


        if (GUILayout.Button("Close", GUILayout.Width(width), GUILayout.Height(height)))
        {
            showDebugControls = false;
        }
        GUILayout.EndHorizontal();
    }
}
