/*
 * Runs the boost dialog and applies boosts during gameplay. BoostButtonPressed routes each press.
 * A pre-level boost with stock is toggled. A gameplay boost that passes CanAwardBoost is spent and
 * its icon flies to the loaded bubble through SpawingBubble and SpawnMoveToBubble. Any other case
 * opens the purchase dialog through Show. BuyBoostPressed buys through BoostManager and uses the
 * boost at once when it can be awarded. AwardBoost applies the selected pre-level boosts and is
 * called by BoostManager's level-start coroutine. Game touch input is switched off while the
 * dialog is open or an icon is flying, and switched back on when either ends.
 */
using System;
using Google2u;
using Welrinor;
using WelrinorAnimate;
using UnityEngine;
using UnityEngine.UI;
using rowIds = Google2u.Localization.rowIds;

public class BoostDialogUI : WelrinorSingletonSafe<BoostDialogUI>
{
    /// <summary>
    /// Set true by Show and false at the start of ClosePressed, before the close animation
    /// finishes.
    /// </summary>
    private bool isOpen;
    public PlaneTweener content;
    public WelrinorText titleText;
    public WelrinorText descriptionText;

    /// <summary>
    /// Filled in Awake, inactive children included. A null value is used elsewhere to mean Awake
    /// has not run yet.
    /// </summary>
    private BuyBoostItemUI[] buyBoostItems;
    public WelrinorAudioSource myAudio;

    /// <summary>
    /// The boost most recently passed to BoostButtonPressed. Show, BuyBoostPressed and the buy
    /// items all use it.
    /// </summary>
    private BoostType myBoost;
    public Image icon;

    /// <summary>
    /// Null when no GameplayController exists in the scene. Methods that need it check IsGameActive
    /// first or run only during gameplay.
    /// </summary>
    private GameplayController controller
    {
        get
        {
            return WelrinorSingletonScene<GameplayController>.HasInstance ? WelrinorSingletonScene<GameplayController>.Instance : null;
        }
    }

    private ArrowController arrowController
    {
        get
        {
            return WelrinorSingletonScene<GameplayController>.HasInstance ? WelrinorSingletonScene<GameplayController>.Instance._shootArrow : null;
        }
    }

    public GameObject imgPrefab;

    public GameObject boostPower_Arrow;
    public GameObject boostPower_Splash;
    public GameObject boostPower_ThreeBubble;
    [SerializeField]
    private GameObject boostPower_PlusBalls;
    /// <summary>
    /// The start point for the flying icon. It stays null when the caller passes none.
    /// </summary>
    private Transform spawnPos;

    /// <summary>
    /// A multiplier applied to every base cost. It is read from AppConfig in Awake.
    /// </summary>
    private float configAdjustFactor = 1.0f;

    public bool IsOpen
    {
        get { return  isOpen;}
    }

    private new void Awake()
    {
        base.Awake();
        buyBoostItems = GetComponentsInChildren<BuyBoostItemUI>(true);
        content.gameObject.SetActive(false);
        configAdjustFactor = AppConfig.ConfigAdjustFactor;
    }

    /// <summary>
    /// The int cast truncates toward zero. For example, a factor of 1.5 and a base cost of 25 give
    /// 37.5, which becomes 37.
    /// </summary>
    private int GetCost(BoostType myBoost)
    {
        return (int)(configAdjustFactor * WelrinorSingleton<BoostManager>.Instance.GetOrigCost(myBoost));
    }

    private void Show()
    {
        // Boosts that are not specific close the dialog instead of opening it.
        if(myBoost.IsSpecific())
        {
            titleText.Set(myBoost.GetName());
            descriptionText.Set(myBoost.GetDescription());
        }
        else
        {
            ClosePressed();
            return;
        }

        icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(myBoost);
        isOpen = true;

        foreach(var t in buyBoostItems)
        {
            // Every buy item gets the same icon, the same adjusted unit cost and the same boost
            // type.
            t.Set(WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(myBoost), GetCost(myBoost),myBoost);
        }
        content.Show();
        if (controller != null)
        {
            controller.IsGameTouchActive = false;
        }
    }

    public void BoostButtonPressed(BoostType boost, Transform spawnPos = null)
    {
        // Running Awake here by hand fills the item list and the cost factor when a press arrives
        // before Unity has run Awake.
        if (buyBoostItems == null)
        {
            Awake();
        }

        // Both fields are stored before the guards, so a rejected press still replaces the
        // previous boost and spawn point.
        myBoost = boost;
        this.spawnPos = spawnPos;
        // Pre-level boosts are only handled outside an active game, and gameplay boosts only
        // inside one. Anything else is logged and ignored.
        if (IsGameActive() && boost.IsPreLevelBoost())
        {
            WelrinorLog.Error("Game is active and buying pre level boost");
            return;
        }

        if (!IsGameActive() && boost.IsGameplayBoost())
        {
            WelrinorLog.Error("Game is not active and buying game level boost");
            return;
        }

        // A pre-level boost already in stock is only toggled for the next level, so no gems are
        // spent and no dialog opens.
        if (boost.IsPreLevelBoost() && WelrinorSingleton<BoostManager>.Instance.boostPurchased[boost] > 0)
        {
            WelrinorLog.Info("Toggle pre level boost :" + myBoost);
            WelrinorSingleton<BoostManager>.Instance.TogglePreLevelBoost(myBoost, true);
        }
        else if (boost.IsGameplayBoost())
        {
            // The boost would be wasted in the current state, so the player is told why and
            // nothing is spent.
            if (!CanAwardBoost(myBoost))
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(GetBlockingReason(myBoost), 2.5f);
                return;
            }
            else
            {
                // A successful spend flies the icon and ends the method. When stock is empty,
                // control falls through to Show and the player can buy.
                if (WelrinorSingleton<BoostManager>.Instance.SpendBoost(myBoost))
                {
                    WelrinorLog.Info("Awarding boost: " + myBoost);
                    SpawingBubble(myBoost);
                    return;
                }
            }
            Show();
        }   
        else
        {
            // Reached for a pre-level boost with zero stock, and for any boost that is neither
            // pre-level nor gameplay.
            Show();
        }
    }



    public void ClosePressed()
    {
        if (buyBoostItems == null)
        {
            Awake();
        }

        isOpen = false;
        // Touch input comes back and the content is deactivated only after the close animation
        // completes.
        content.Close(() =>
        {
            if (controller != null)
            {
                controller.IsGameTouchActive = true;
            }

            content.gameObject.SetActive(false);
        });
    }

    public void BuyBoostPressed(int count, int price)
    {
        if (buyBoostItems == null)
        {
            Awake();
        }

        // When BuyBoost is given a price of zero, it falls back to the unadjusted base cost. On
        // success, one unit is used at once only if CanAwardBoost passes. CanAwardBoost fails
        // outside an active game, so a pre-level purchase stays in stock.
        if (WelrinorSingleton<BoostManager>.Instance.BuyBoost(myBoost, count, price))
        {
            if (CanAwardBoost(myBoost))
            {
                WelrinorSingleton<BoostManager>.Instance.SpendBoost(myBoost);
                SpawingBubble(myBoost);
            }
            ClosePressed();
        }
        else
        {
            // When the gem spend fails, the diamond shop opens with the source label Boost.
            // followed by the boost name.
            WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP, "Boost." + myBoost, -1);
        }
    }

    /// <summary>
    /// Returns the localized text that explains why a boost cannot be used now. Types not listed
    /// get an empty string.
    /// </summary>
    private string GetBlockingReason(BoostType boost)
    {
        switch (boost)
        {
            case BoostType.Magic:
                return TextStrings.Get(rowIds.ID_BOOST_MAGIC_WASTE);
            case BoostType.Bomb:
                return TextStrings.Get(rowIds.ID_BOOST_BOMB_WASTE);
            case BoostType.Arrow:
                return TextStrings.Get(rowIds.ID_BOOST_ARROW_WASTE);
            case BoostType.PeekUp:
                return TextStrings.Get(rowIds.ID_BOOST_PEEK_WASTE);
            case BoostType.Fireball:
                return TextStrings.Get(rowIds.ID_FIREBALL_WASTE);
            case BoostType.Snake:
                return TextStrings.Get(rowIds.ID_SNAKE_WASTE);
            case BoostType.PlusBalls:
                return TextStrings.Get(rowIds.ID_PLUS_BALLS_WASTE);
            case BoostType.ThreeBubbles:
                return TextStrings.Get(rowIds.ID_BOOST_THREE_BALL_WASTE);
            case BoostType.Paint:
                return TextStrings.Get(rowIds.ID_SPLASH_WASTE);
            case BoostType.DoubleScore:
                return TextStrings.Get(rowIds.ID_BOOST_DOUBLE_SCORE_WASTE);
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// Returns false outside an active game. Inside one, each type checks that its effect is not
    /// already in place, for example that no boost ball of the same kind is loaded and no peek is
    /// running. PlusBalls and unlisted types are always allowed.
    /// </summary>
    private bool CanAwardBoost(BoostType boost)
    {
        if (!IsGameActive())
        {
            return false;
        }
        switch (boost)
        {
            case BoostType.Magic:
                return !controller.HasLoadedBoostBall((int) BubbleType.Magic);
            case BoostType.Bomb:
                return !controller.HasLoadedBoostBall((int) BubbleType.Bomb);
            case BoostType.Fireball:
                return !controller.HasLoadedBoostBall((int)BubbleType.Fireball);
            case BoostType.Snake:
                return !controller.HasLoadedBoostBall((int)BubbleType.Snake);
            case BoostType.Arrow:
                return arrowController.CanIncreaseLength();
            case BoostType.PeekUp:
                return !controller.IsPeeking;
            case BoostType.ThreeBubbles:
                return controller.CanAwardBonusWaitingBubble();
            case BoostType.Paint:
                return !controller.HasSplash();
            case BoostType.DoubleScore:
                return !controller.HasDoubleScore();
            case BoostType.PlusBalls:
                return true; //always allow
            default:
                return true;
        }
    }

    /// <summary>
    /// Only Arrow, ThreeBubbles, Paint and PlusBalls have an effect prefab. The instance is
    /// destroyed after one second, and any other type logs an error and spawns nothing.
    /// </summary>
    public void SpawnPreLevelBoost(BoostType boost)
    {
        GameObject go = null;
        switch (boost)
        {
            case BoostType.Arrow:
                go = Instantiate(boostPower_Arrow);
                break;
            case BoostType.ThreeBubbles:
                go = Instantiate(boostPower_ThreeBubble);
                break;
            case BoostType.Paint:
                go = Instantiate(boostPower_Splash);
                break;
            case BoostType.PlusBalls:
                go = Instantiate(boostPower_PlusBalls);
                break;
            default:
                WelrinorLog.Error("Awarding unknown boost: " + boost);
                break;
        }

        if(go != null)
        {
            Destroy(go, 1f);
        }
    }

    /// <summary>
    /// Applies a pre-level boost to the running level. showToast is true for the boost that unlocks
    /// on the current level. Audio and the quest record run for every type, including unknown ones.
    /// </summary>
    public void AwardBoost(BoostType boost, bool showToast = false)
    {
        switch (boost)
        {
            case BoostType.Arrow:
                SpawnPreLevelBoost(boost);
                WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed((int) LevelPlayMonitor.PowerUpType.ArrowUp);
                arrowController.IncreaseArrowLength();
                if (showToast)
                {
                    WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(rowIds.ID_ARROW_INCREASED),4f);
                }
                break;
            case BoostType.ThreeBubbles:
                SpawnPreLevelBoost(boost);
                WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed((int) LevelPlayMonitor.PowerUpType.Add3Bubbles);
                controller.ActivateBonusWaitingBubbleBoost();
                if (showToast)
                {
                    WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(rowIds.ID_THREE_BUBBLE_AWARDED), 4f);
                }
                break;
            case BoostType.Paint:
                SpawnPreLevelBoost(boost);
                controller.ActivateSplashBoost();
                if (showToast)
                {
                    WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(rowIds.ID_SPLASH_AWARDED), 4f);
                }
                break;
            case BoostType.DoubleScore:
                SpawnPreLevelBoost(boost);
                controller.ActivateDoubleScoreBoost();
                if (showToast)
                {
                    WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.Get(rowIds.ID_DOUBLE_SCORE_DETAILS), 4f);
                }
                break;
            case BoostType.PlusBalls:
                SpawnPreLevelBoost(boost);
                controller.ActivatePlusBallsBoost();
                if (showToast)
                {
                    WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(rowIds.ID_PLUS_BALLS_AWARDED, AppConfig.PLUS_BALLS_BOOST_BALLS), 4f);
                }
                break;
            default:
                WelrinorLog.Error("Awarding unknown boost: " + boost);
                break;
        }

        if (myAudio != null)
        {
            myAudio.Play();
        }
        WelrinorSingleton<WelrinorQuestManager>.Instance.BoostUsed(boost);
    }

    /// <summary>
    /// Every condition must hold: a controller exists, the game has started, loading is done, the
    /// game has not ended and a bubble is loaded.
    /// </summary>
    private bool IsGameActive()
    {
        return controller != null && controller.gameStarted && controller.allLoadingDone &&
                            !controller.gameEnded && controller.HasLoadedBubble();
    }

    /// <summary>
    /// Touch input is switched off here and switched back on in SpawnMoveToBubble's completion
    /// callback, after the boost has been applied.
    /// </summary>
    private void SpawingBubble(BoostType boost)
    {
        WelrinorSingletonScene<GameplayController>.Instance.IsGameTouchActive = false;
        SpawnMoveToBubble(WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(boost), () =>
        {
            switch (boost)
            {
                case BoostType.Magic:
                    WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed((int) LevelPlayMonitor.PowerUpType.ArrowUp);
                    controller.ConvertToBoostBubble((int) BubbleType.Magic);
                    break;
                case BoostType.Bomb:
                    WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed((int) LevelPlayMonitor.PowerUpType.Bomb);
                    controller.ConvertToBoostBubble((int) BubbleType.Bomb);
                    break;
                case BoostType.PeekUp:
                    WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed(
                        (int) LevelPlayMonitor.PowerUpType.PeekAhead);
                    controller.AwardPeekUp();
                    WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(
                        BaseManager.GetInstance().sfxPeek);
                    break;
                case BoostType.Fireball:
                    WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed((int) LevelPlayMonitor.PowerUpType.Add3Bubbles);
                    controller.ConvertToBoostBubble((int) BubbleType.Fireball);
                    break;
                case BoostType.Snake:
                    WelrinorSingleton<LevelPlayMonitor>.Instance.BoostUsed((int) LevelPlayMonitor.PowerUpType.Add3Bubbles);
                    controller.ConvertToBoostBubble((int) BubbleType.Snake);
                    break;
                default:
                    WelrinorLog.Error("Awarding unknown boost: " + boost);
                    break;
            }

            if (myAudio != null)
            {
                myAudio.Play(WelrinorSingletonSafe<BaseManager>.Instance.PreLevelSound);
            }
            WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedCharacter.SetPowerUpAnim();
            WelrinorSingleton<WelrinorQuestManager>.Instance.BoostUsed(boost);
        });
    }

    /// <summary>
    /// The icon is parented without keeping its world position and is then moved to spawnPos when
    /// one is given. The target position is read once when the 0.5 second tween starts. The
    /// callback runs onComplete, re-enables touch and then destroys the icon.
    /// </summary>
    private void SpawnMoveToBubble(Sprite icon, Action onComplete)
    {
        GameObject temp = Instantiate(imgPrefab);
        temp.transform.SetParent(transform, false);
        temp.GetComponent<Image>().sprite = icon;
        if(spawnPos != null)
        {
            temp.transform.position = spawnPos.position;
        }
        temp.SetActive(true);
        LeanTween.move(temp, controller.GetLoadedBubblePos(), 0.5f).setEase(LeanTweenType.easeInOutExpo).setOnComplete(() =>
        {
            onComplete();
            WelrinorSingletonScene<GameplayController>.Instance.IsGameTouchActive = true;
            Destroy(temp);
        });
    }
}
