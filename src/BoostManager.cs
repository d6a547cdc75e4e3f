/*
 * Keeps a count of each boost type, saved as JSON in ObscuredPrefs, and the list of pre-level
 * boosts chosen for the next level. Initialize loads the counts, and Check runs Initialize lazily
 * on first use. Every change to stock raises the static BoostChanged event so buttons can redraw.
 * LevelStarted runs a coroutine that awards each chosen pre-level boost through BoostDialogUI and
 * then clears the list. Spending stock is separate, through SpendBoost or MarkPreLevelBoostUsed.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using Google2u;
using Welrinor;
using WelrinorAnimate;
using Newtonsoft.Json;
using UnityEngine;
using rowIds = Google2u.Localization.rowIds;

public class BoostManager : WelrinorSingleton<BoostManager>
{
    private const string PP_KEY = "ppKeyBoostPurchased";

    /// <summary>
    /// TogglePreLevelBoost and AddFreeAwardedBoost both keep this list free of duplicates.
    /// </summary>
    private List<BoostType> preLevelBoosts = new List<BoostType>();

    public Dictionary<BoostType, int> boostPurchased;

    /// <summary>
    /// Starting with an empty lambda lets the event be invoked with no subscribers without a null
    /// check.
    /// </summary>
    public static Action BoostChanged = ()=>{};

    IEnumerator AwardPreLevelBoosters(float spawnDelay)
    {
        // The boost that unlocks on the current level. Only that boost gets a toast when it is
        // awarded.
        var levelBooster = WelrinorSingleton<UnlockManager>.Instance.ToUnlockBoost(GlobalData.GetCurrentLevel(),false);
        var index = 0;
        // Touch input stays off for the whole sequence, including the first delay.
        WelrinorSingletonScene<GameplayController>.Instance.IsGameTouchActive = false;
        if (preLevelBoosts.Count > 0)
        {
            // Sorting by enum value applies the boosts in a fixed order whatever the order of
            // selection.
            preLevelBoosts.Sort();
            yield return new WaitForSeconds(spawnDelay);
            while (index < preLevelBoosts.Count)
            {
                var boost = preLevelBoosts[index];
                WelrinorSingletonSafe<BoostDialogUI>.Instance.AwardBoost(boost, levelBooster == boost);
                // Arrow waits 1.5 seconds and PlusBalls waits 2.5 seconds. Paint waits until the
                // splash effect reports it is complete. Other boosts move on at once.
                if(boost == BoostType.Arrow)
                {
                    yield return new WaitForSeconds(1.5f);
                }
                else if(boost == BoostType.PlusBalls)
                {
                    yield return new WaitForSeconds(2.5f);
                }
                else if(boost == BoostType.Paint)
                {
                    yield return new WaitUntil(WelrinorSingletonScene<GameplayController>.Instance.IsSplashPowerComplete);
                }
                index++;
            }
        }
        // After every boost has been applied, touch returns, listeners are told and the selection
        // is cleared so it does not carry into the next level.
        WelrinorSingletonScene<GameplayController>.Instance.IsGameTouchActive = true;

        BoostChanged();

        preLevelBoosts.Clear();
    }

    public void LevelStarted(float spawnDelay = 0.25f)
    {
        StartCoroutine(AwardPreLevelBoosters(spawnDelay));
    }

    public bool IsPreLevelBoostActivated(BoostType boost)
    {
        if (!boost.IsPreLevelBoost())
        {
            WelrinorLog.Error("Asking me to activate boost : " + boost + " before level started..");
            return false;
        }

        return preLevelBoosts.Contains(boost);
    }

    public void TogglePreLevelBoost(BoostType boost, bool addBack)
    {
        if (!boost.IsPreLevelBoost())
        {
            WelrinorLog.Error("Asking me to activate boost : " + boost + " before level started..");
            return;
        }
        if (preLevelBoosts.Contains(boost))
        {
            preLevelBoosts.Remove(boost);
        }
        else
        {
            preLevelBoosts.Add(boost);
        }
    }

    public void Initialize()
    {
        // Resetting to null first means a missing key or a failed parse both end in a new empty
        // dictionary.
        boostPurchased = null;

        if(ObscuredPrefs.HasKey(PP_KEY))
        {
            boostPurchased = WelrinorJsonConvert.DeserializeObject<Dictionary<BoostType, int>>(ObscuredPrefs.GetString(PP_KEY));
        }

        //safety - if couldnt read json, reset
        if(boostPurchased == null)
        {
            boostPurchased = new Dictionary<BoostType, int>();
        }

        //fail safe
        foreach (BoostType type in System.Enum.GetValues(typeof(BoostType)))
        {
            // Any type missing from the saved data starts with one unit. For example, saved data
            // of Bomb 0 keeps Bomb at 0 and gives every other type 1.
            if(!boostPurchased.ContainsKey(type))
                boostPurchased.Add(type, 1);
        }

        BoostChanged();
    }

    protected override void Save()
    {
        base.Save();
        ObscuredPrefs.SetString(PP_KEY, JsonConvert.SerializeObject(boostPurchased));
    }

    /// <summary>
    /// Lets the public methods work even when Initialize has not been called yet.
    /// </summary>
    private void Check()
    {
        if (boostPurchased == null)
        {
            Initialize();
        }
    }

    public int GetOrigCost(BoostType myBoost)
    {
        Check();
       switch(myBoost)
        {
            case BoostType.Magic:
                return AppConfig.BoostCost.MAGIC;
           case BoostType.Bomb:
                return AppConfig.BoostCost.BOMB;
            case BoostType.Arrow:
                return AppConfig.BoostCost.ARROW;
            case BoostType.PeekUp:
                return AppConfig.BoostCost.PEEK;
            case BoostType.ThreeBubbles:
                return AppConfig.BoostCost.THREE_BUBBLE;
            case BoostType.Paint:
                return AppConfig.BoostCost.PAINT;
            case BoostType.DoubleScore:
                return AppConfig.BoostCost.DOUBLE_SCORE;
            case BoostType.Fireball:
                return AppConfig.BoostCost.FIREBALL;
            case BoostType.Snake:
                return AppConfig.BoostCost.SNAKE;
            case BoostType.PlusBalls:
                return AppConfig.BoostCost.PLUS_BALLS;
        }

       // Reached only for a type not listed above. A cost of 0 then becomes a cost of 0 in
       // BoostDialogUI as well.
       WelrinorLog.Error("Asking cost for unknown boost: " + myBoost);
        return 0;
    }

    public int GetBoostCount(BoostType myBoost)
    {
        Check();
        if (boostPurchased.ContainsKey(myBoost))
        {
            return boostPurchased[myBoost];
        }
        else
        {
            return 0;
        }
    }

    public void AddBoost(BoostType boost, int quantity = 1, bool showToast = false, ReasonLabel reasonLabel = ReasonLabel.Unknown, bool playAudio = true)
    {
        Check();

        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Boost", boost.ToString(), reasonLabel.ToString(), quantity);

        
        // After Check, the dictionary has a key for every enum value, so the indexer finds an
        // entry.
        boostPurchased[boost] += quantity;
        if (showToast)
        {
            if (boost == BoostType.Bomb)
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(rowIds.ID_ADDED_BOMB,quantity), 4f);
            }
            else if (boost == BoostType.Magic)
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(rowIds.ID_ADDED_MAGIC, quantity), 4f);
            }
            else if (boost == BoostType.Arrow)
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(rowIds.ID_ADDED_ARROW, quantity), 4f);
            }
            else if (boost == BoostType.PeekUp)
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(rowIds.ID_ADDED_PEEK, quantity), 4f);
            }
            else if (boost == BoostType.ThreeBubbles)
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(rowIds.ID_ADDED_THREE_BUBBLE, quantity), 4f);
            }
            else if (boost == BoostType.Paint)
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(rowIds.ID_SPLASH_ADDED, quantity), 4f);
            }
            else if (boost == BoostType.Fireball)
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(rowIds.ID_ADDED_FIREBALL, quantity), 4f);
            }
            else if (boost == BoostType.Snake)
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(rowIds.ID_ADDED_SNAKE, quantity), 4f);
            }
            else if (boost == BoostType.PlusBalls)
            {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(rowIds.ID_ADDED_PLUS_BALLS, quantity,AppConfig.PLUS_BALLS_BOOST_BALLS), 4f);
            }
        }
        if(playAudio)
            WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(BaseManager.GetInstance().boostAdded);

        BoostChanged();
    }

    public bool BuyBoost(BoostType boost, int quantity, int price)
    {
        Check();
        // The fallback uses the base cost without the dialog's adjustment factor. For example, a
        // quantity of 3 at a base cost of 20 charges 60.
        if (price == 0)
        {
            WelrinorLog.Error("Price is zero");
            price = quantity * GetOrigCost(boost);
        }
        
        //Diamond deduct.
        if (WelrinorSingleton<ItemManager>.Instance.TrySpendGems(price, boost.ToString() + ReasonLabel.BoostBuy))
        {
            AddBoost(boost, quantity, reasonLabel:ReasonLabel.Purchased);
            return true;
        }
        return false;
    }

    public bool SpendBoost(BoostType boost, string reasonLabel = "Unknown")
    {
        Check();

        // On the level where the boost unlocks, it is free: the method returns true and nothing is
        // decremented. On other levels one unit is taken if any is left, and false is returned
        // when stock is 0.
        if (!WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap.ContainsKey(boost) || WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap[boost] != GlobalData.GetCurrentLevel())
        {
            if(boostPurchased[boost] > 0)
            {
                WelrinorLog.Info("Awarding boost: " + boost );
                boostPurchased[boost]--;
                BoostChanged();
                return true;
            }
        }
        else
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds a boost to the next level's selection without checking or spending stock, and ignores
    /// one already there.
    /// </summary>
    public void AddFreeAwardedBoost(BoostType freeBoostType)
    {
        if (preLevelBoosts.Contains(freeBoostType))
        {
            return;
        }
        preLevelBoosts.Add(freeBoostType);
    }

    public void MarkPreLevelBoostUsed()
    {
        if (preLevelBoosts.Count > 0)
        {
            // Spends one unit of each selected boost and ignores the result, so a boost with no
            // stock stays at 0.
            preLevelBoosts.ForEach(boostType => SpendBoost(boostType));
        }
    }

    public void ClearSelectedBooster()
    {
        if (preLevelBoosts.Count <= 0)
        {
            return;
        }
        preLevelBoosts.Clear();
    }
}
