/*
 * Chooses the tutorial or new-ball popup for the current level and keeps gameplay paused until it
 * is dismissed. ShowLevelHelp runs Check, which tries levels 1, 2, 4 and 5, then a boost unlocking
 * at this level, then an UnlockManager NewBall entry, and destroys the object when none applies.
 * Tutorials load from ResourceLoader by the PrefabNames paths and become closable after
 * MIN_TUTORIAL_TIME. Each close path ends in UnPauseGame, which resumes play and destroys this
 * object, so OnDestroy runs the ShowLevelHelp callback.
 */
using static Google2u.Localization;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

/// <summary>
/// Pairs a level number with the bubble type first shown at that level; Check compares Level with
/// the current level to pick the entry.
/// </summary>
[System.Serializable]
public class NewBall
{
    public int Level;
    public BubbleType bubbleType;

    public NewBall(){}
    public NewBall(int level, BubbleType bubble) {
        Level = level;
        bubbleType = bubble;
    }
}

/// <summary>
/// New ball is the script on the NewBallHelper prefab
/// that has features to show a new ball type,
/// show how to swap the active bubble
/// show the different dragons
/// and show you how to start
/// </summary>
public class NewBallHelper : MonoBehaviour
{
    /// <summary>
    /// Animator parameter names: the bool starts a tutorial animation and the integer picks which
    /// one, e.g. 0 for aim, 7 for rebound.
    /// </summary>
    const string AnimPlayBool = "Play_Tutorial";
    const string AnimTutorialIndex = "Tutorial_Index";
    /// <summary>
    /// Found lazily under tutorialParent by ShowLevelHelp_Stage and reused on later calls.
    /// </summary>
    Animator animController = null;

    public PlaneTweener content;

    public Image icon;
    public WelrinorText title;
    public WelrinorText description;

    /// <summary>
    /// the parent that we spawn our tutorial on
    /// </summary>
    public GameObject tutorialParent;

    /// <summary>
    /// the whole list of our new balls
    /// we have our NewBall class's are already tied together as 'Level' and 'BubbleType'
    /// so really all we're doing is setting our level and what we want to tutorial when the user gets
    /// to that level--FYI, if we put in a bubble type that the level we've chosen won't use we're not going
    /// to see it
    /// </summary>
    public NewBall[] newBalls;

    /// <summary>
    /// Set by ShowLevelHelp and invoked from OnDestroy, so it fires however this object ends up
    /// destroyed.
    /// </summary>
    private System.Action callbackOnDestroy;

    /// <summary>
    /// Seconds before a spawned tutorial accepts taps; timed with estimated time so the wait does
    /// not depend on Time.timeScale.
    /// </summary>
    private const float MIN_TUTORIAL_TIME = 1.5f;

    /// <summary>
    /// Looks up the localized help text for a bubble type; a type with no case logs an error and
    /// yields an empty string.
    /// </summary>
    public static string GetBubbleHelp(BubbleType bubbleType)
    {
        switch (bubbleType)
        {
            case BubbleType.THUNDERBALL:
                return TextStrings.Get(rowIds.ID_THUNDER_BALL);
            case BubbleType.BLACK_STONE:
				return TextStrings.Get(rowIds.ID_BLACK_STONE);
            case BubbleType.FROST_BUBBLE:
                return TextStrings.Get(rowIds.ID_FROST_BUBBLE);
            case BubbleType.STAR_BUBBLE:
				return TextStrings.Get(rowIds.ID_STAR_BUBBLE);
            case BubbleType.SKELETON_BUBBLE:
				return TextStrings.Get(rowIds.ID_SKELETON_BUBBLE);
            case BubbleType.STONE_BUBBLE:
				return TextStrings.Get(rowIds.ID_STONE_BUBBLE);
            case BubbleType.MUSHROOM:
				return TextStrings.Get(rowIds.ID_MUSHROOM);
            case BubbleType.SMILEY_BUBBLE:
				return TextStrings.Get(rowIds.ID_SMILEY_BUBBLE);
            default:
                WelrinorLog.Error("Unknown bubble type: " + bubbleType, null);
                return string.Empty;
        }
    }

    /// <summary>
    /// Same mapping as GetBubbleHelp but to the display name; Set joins the two.
    /// </summary>
    public static string GetBubbleName(BubbleType bubbleType)
    {
        switch (bubbleType)
        {
            case BubbleType.THUNDERBALL:
                return TextStrings.Get(rowIds.ID_THUNDER_BUBBLE_NAME);
            case BubbleType.BLACK_STONE:
				return TextStrings.Get(rowIds.ID_BLACK_STONE_NAME);
            case BubbleType.FROST_BUBBLE:
				return TextStrings.Get(rowIds.ID_FROST_BUBBLE_NAME);
            case BubbleType.STAR_BUBBLE:
				return TextStrings.Get(rowIds.ID_STAR_BUBBLE_NAME);
            case BubbleType.SKELETON_BUBBLE:
				return TextStrings.Get(rowIds.ID_SKELETON_BUBBLE_NAME);
            case BubbleType.STONE_BUBBLE:
				return TextStrings.Get(rowIds.ID_STONE_BUBBLE_NAME);
            case BubbleType.MUSHROOM:
				return TextStrings.Get(rowIds.ID_MUSHROOM_NAME);
            case BubbleType.SMILEY_BUBBLE:
				return TextStrings.Get(rowIds.ID_SMILEY_BUBBLE_NAME);
            default:
                WelrinorLog.Error("Unknown bubble type: " + bubbleType, null);
                return string.Empty;
        }
    }

	private GameplayController gamePlayController { get { return WelrinorSingletonScene<GameplayController>.Instance; } }

    private void Awake()
    {
        content.gameObject.SetActive(false);
        tutorialParent.gameObject.SetActive(false);
    }
    void OnDestroy()
    {
        if (callbackOnDestroy != null)
            callbackOnDestroy();
    }

    public void ShowLevelHelp(System.Action callback = null)
    {
        Check();
        // Stored after Check: Destroy is deferred to the end of the frame, so even when Check
        // destroys this object the callback is set before OnDestroy runs.
        callbackOnDestroy = callback;
    }

    /// <summary>
    /// Sets Tutorial_Stage on the first Animator under tutorialParent; while none is found the call
    /// does nothing and the lookup is retried next time.
    /// </summary>
    public void ShowLevelHelp_Stage(int stage)
    {
        if (animController == null && this.tutorialParent != null)
        {
            animController = this.tutorialParent.GetComponentInChildren<Animator>();
        }

        if (animController != null)
            animController.SetInteger("Tutorial_Stage", stage);
    }

    /// <summary>
    /// Instantiates a tutorial prefab under tutorialParent and shows it; after MIN_TUTORIAL_TIME it
    /// makes tutorialParent's Button interactable and binds the prefab's ButtonEventBinder to
    /// CloseTutorial. Returns the instance so the caller can drive its Animator.
    /// </summary>
    private GameObject SpawnTutorial(string toSpawn)
    {
		GameObject spawned = Instantiate(WelrinorSingleton<ResourceLoader>.Instance.GetObj(toSpawn, false));


        spawned.transform.SetParent(tutorialParent.transform, false);
        tutorialParent.SetActive( true);
        spawned.SetActive(true);

        //this is kind of risky
        int boosterIndex = toSpawn == PrefabNames.BOMB ? 0 :
                           toSpawn == PrefabNames.MAGIC ? 1 :
                           toSpawn == PrefabNames.FIREBALL ? 2 : 
                           toSpawn == PrefabNames.SNAKE ? 3:-1;

        //which booster we want
        if (boosterIndex != -1)
        {
            // Only powerup prefabs get an index: BOMB 0, MAGIC 1, FIREBALL 2, SNAKE 3, anything
            // else -1. The prefab's first child is moved to the position UnlockedBoosterPosition
            // returns for that index, with z forced to 0.
            Vector2 powerUpPos = WelrinorSingletonScene<GameplayController>.Instance.gameSceneController.UnlockedBoosterPosition(boosterIndex, spawned.transform);
            spawned.transform.GetChild(0).transform.position = new Vector3(powerUpPos.x, powerUpPos.y, 0);
        }

        LeanTween.delayedCall(gameObject, MIN_TUTORIAL_TIME, () =>
        {
            // The delay can outlast this helper; skip the setup once it has been destroyed.
            if (this != null)
            {
                tutorialParent.GetComponent<Button>().interactable = true;

                TutorialButtonHandler buttonHandler = tutorialParent.GetComponentInChildren<TutorialButtonHandler>();
                if (buttonHandler != null)
                {
                    buttonHandler.Change();
                }

                spawned.GetComponent<ButtonEventBinder>().BindEvent(() =>
                {
                    CloseTutorial();
                }, 0f);
            }
        }).setUseEstimatedTime(true);


        // The Animator is enabled only after the show tween completes, so its animation starts
        // once the tutorial is fully in.
        spawned.GetComponent<PlaneTweener>().Show(delegate
        {
            spawned.GetComponent<Animator>().enabled = true;
        });
        return spawned;
    }

    private void PlayTutorialAnimation(string preafabName, int animTutorialIndex, bool play)
    {
        PlayTutorialAnimation(SpawnTutorial(preafabName).GetComponent<Animator>(), animTutorialIndex, play);
    }

    private void PlayTutorialAnimation(Animator animController, int animTutorialIndex, bool play)
    {
        if (animController != null)
        {
            animController.SetInteger(AnimTutorialIndex, animTutorialIndex);
            animController.SetBool(AnimPlayBool, play);
        }
    }

    /// <summary>
    /// checks to see if our current level matches up with any of the levels we're about to unlock or some new gameplay features we have
    /// </summary>
    public void Check()
    {
        //this needs to be in a tutorial that's getting cut off--safety  net
        if (content == null)
        {
            return;
        }

        // Hidden first so only the tutorial picked below is visible; the new-ball branch shows it
        // again through Show.
        content.gameObject.SetActive(false);

        // Fixed levels take priority: boost unlocks are only consulted for levels other than 1, 2,
        // 4 and 5.
        if (GlobalData.GetCurrentLevel() == 1)
        {
            gamePlayController.gamePaused = true;
            PlayTutorialAnimation(PrefabNames.AIM, 0, true);
        }
        else if (GlobalData.GetCurrentLevel() == 2)
        {
            gamePlayController.gamePaused = true;
            PlayTutorialAnimation(PrefabNames.BIRDS, 1, true);
        }
        else if (GlobalData.GetCurrentLevel() == 4)
        {
            gamePlayController.gamePaused = true;

            PlayTutorialAnimation(PrefabNames.Rebound, 7, true);
            gamePlayController._shootArrow.IncreaseArrowLength();
        }
        else if (GlobalData.GetCurrentLevel() == 5)
        {
            gamePlayController.gamePaused = true;
            var swapTut = Instantiate(WelrinorSingleton<ResourceLoader>.Instance.GetObj(PrefabNames.SWAP, false));
            // Parented to this object, not tutorialParent, so CloseTutorial does not find it; it
            // goes away with this object when UnPauseGame destroys it, for example after the swap
            // check in Update.
            swapTut.transform.SetParent(transform, false);
            var planeTweener = swapTut.GetComponent<PlaneTweener>();

            planeTweener.Show(() =>
            {
                if(this != null)
                {
                    PlayTutorialAnimation(swapTut.GetComponent<Animator>(), 5, true);
                }
            });
        }
        else
        {
			BoostType toUnlockBoost = WelrinorSingleton<UnlockManager>.Instance.ToUnlockBoost(GlobalData.GetCurrentLevel(), true);
            if (toUnlockBoost == BoostType.Bomb)
            {
                gamePlayController.gamePaused = true;
                PlayTutorialAnimation(PrefabNames.BOMB, 2, true);
            }
            else if (toUnlockBoost == BoostType.Magic)
            {
                gamePlayController.gamePaused = true;
                PlayTutorialAnimation(PrefabNames.MAGIC, 3, true);
            }
            else if (toUnlockBoost == BoostType.Fireball)
            {
                gamePlayController.gamePaused = true;
                PlayTutorialAnimation(PrefabNames.FIREBALL, 4, true);
            }
            else if (toUnlockBoost == BoostType.Snake)
            {
                gamePlayController.gamePaused = true;
                PlayTutorialAnimation(PrefabNames.SNAKE, 6, true);
            }
            else
            {
                // Entries come from UnlockManager's list; the first whose Level equals the current
                // level fills and shows the content panel.
                foreach (NewBall item in WelrinorSingleton< UnlockManager>.Instance.newBalls)
                {
                    if (item.Level == GlobalData.GetCurrentLevel())
                    {
                        Set(item);
                        Show();
                        return;
                    }
                }
                // No tutorial for this level: destroying still triggers OnDestroy, so a
                // ShowLevelHelp callback runs.
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Only the content-panel path calls this; the tutorial branches set gamePaused alone without
    /// stopping time.
    /// </summary>
    void PauseGame()
    {
        gamePlayController.gamePaused = true;
        WelrinorSingleton<TimeScalor>.Instance.StopTime();
    }
    public void UnPauseGame()
    {
        // Guards against tween or button callbacks arriving after this object was destroyed.
        if (this != null)
        {
            gamePlayController.gamePaused = false;
            WelrinorSingleton<TimeScalor>.Instance.StartTime();

            WelrinorSingletonScene<GameplayController>.Instance.ResetArrow();

            Destroy(gameObject);
        }
    }



    /// <summary>
    /// Set the content based on the given data object.
    /// </summary>
    /// <param name="newBall">Data object.</param>
    private void Set(NewBall newBall)
    {
        // Fills icon, title and description for a new bubble type, e.g. the description becomes
        // the bubble's name, ": " and its help text.
        icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBubbleSprite(newBall.bubbleType);
        description.Set(GetBubbleName(newBall.bubbleType) + ": " + GetBubbleHelp(newBall.bubbleType));
        title.Set(TextStrings.Get(rowIds.ID_NEW_BALL));
    }

    /// <summary>
    /// Dragon variant: the description is the dragon help text followed directly by the dragon's
    /// name.
    /// </summary>
    private void Set(EnemyTheme dragon)
    {
        icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetDragonIcon(dragon);
        title.Set(TextStrings.Get(rowIds.ID_NEW_DRAGON));
        description.Set(TextStrings.Get(rowIds.ID_DRAGON_LEVEL_HELP) + dragon.GetName());
    }

    void Show()
    {
        PauseGame();
        content.Show();
    }

    /// <summary>
    /// Closes the first PlaneTweener under tutorialParent with its animation before unpausing;
    /// without one, unpauses immediately.
    /// </summary>
    public void CloseTutorial()
    {
        PlaneTweener planeTweener = tutorialParent.GetComponentInChildren<PlaneTweener>();
        if(planeTweener != null)
        {
            planeTweener.Close(() => UnPauseGame());
        }
        else
        {
            UnPauseGame();
        }
    }

    /// <summary>
    /// Content-panel dismissal: the panel's close animation completes before UnPauseGame runs.
    /// </summary>
    public void Close()
    {
        if (this != null && content != null)
            content.Close( UnPauseGame);
    }

    /// <summary>
    /// Runs for every tutorial: releasing the mouse button over something CheckSwap accepts
    /// unpauses and destroys this helper.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // Physics2D.OverlapPoint uses only x and y, so the depth of this world point does not
            // matter.
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (WelrinorSingletonScene<GameplayController>.Instance.CheckSwap(Physics2D.OverlapPoint(mousePos)) )
            {
                UnPauseGame();
            }
        }
    }

    /// <summary>
    /// Resource paths under Tutorials/, e.g. AIM is "Tutorials/Tutorial-Aim"; SpawnTutorial
    /// compares against these strings to find a booster index.
    /// </summary>
    public class PrefabNames
    {
        const string PATH = "Tutorials/";
        public const string AIM = PATH + "Tutorial-Aim";
        public const string BIRDS = PATH + "Tutorial-Rescue-Birds";
        public const string SWAP = PATH + "Tutorial-Swap";
        public const string Rebound = PATH + "Tutorial-Rebound";
        public const string MAGIC = PATH + "Tutorial-Powerup-Rainbow";
        public const string BOMB = PATH + "Tutorial-Powerup-Bomb";
        public const string PEEK = PATH + "Tutorial-Powerup-Peek";
        public const string FIREBALL = PATH + "Tutorial-Powerup-Fireball";
        public const string SNAKE = PATH + "Tutorial-Powerup-Snake";
    }
}
