/*
 * Lays out one world of the level map and hands out its level buttons. SetWorldId numbers the
 * world's buttons consecutively, records the level range, and stacks the world vertically by its
 * id. The manager then uses IsWorth and Contains to decide which worlds matter, and it calls
 * SetVisibility to show or hide the world's content. The first time the content is shown, the
 * buttons are set up.
 */
using Google2u;
using Welrinor;
using System.Collections;
using UnityEngine;

public class MapWorld : MonoBehaviour
{
    public int WorldId { get; private set; }
    public int minLevel, maxLevel;
    public GameObject content;
    [SerializeField] SelectLevel[] levelBtns;
    bool initialized = false;

    public void SetWorldId(int id, Transform parent)
    {
        WorldId = id;
        gameObject.name = "World_" + id;

        // The local copy shadows the field and is advanced once per button. With a world size of
        // 20 and id 2, the buttons get levels 41 to 60.
        int minLevel = WorldId * UnlockManager.WORLD_SIZE + 1;
        this.minLevel = minLevel;
        // Buttons are scaled between 0.9 and 1 according to the screen resolution.
        Vector3 scale = WelrinorUILib.LerpResolution(0.9f, 1f)* Vector3.one;
        for(int i=0; i<levelBtns.Length; i++)
        {
            levelBtns[i].SetLevel(minLevel++);
            levelBtns[i].transform.localScale = scale;
        }

        // After the loop, the local is one past the last assigned level, so this gives the world's
        // last level.
        maxLevel = minLevel - 1;        

        GetComponentInChildren<GateItem>(true).SetMyIndex(WorldId);


        transform.SetParent(parent, false);        
        transform.localPosition = Vector3.up * WorldId * MapWorldManager.WORLD_Y_SIZE;
    }

    void CheckLevelInitialized()
    {        
        // Buttons are fetched from the children, including inactive ones, only when none were
        // assigned. An error is logged when their count does not fill the minLevel to maxLevel
        // range.
        if(levelBtns == null || levelBtns.Length == 0)
        {
            levelBtns = GetComponentsInChildren<SelectLevel>(true);
            if(levelBtns.Length > 0 && minLevel + levelBtns.Length -1 != maxLevel)
            {
                WelrinorLog.Error(gameObject.name + " Min =" + minLevel + " , Max =" + maxLevel + " Buttons = " + levelBtns.Length);
            }
        }
    }

    public bool Contains(int level)
    {
        return level >= minLevel && level <= maxLevel;
    }

    public SelectLevel GetLevel(int number)
    {
        CheckLevelInitialized();

        if (levelBtns != null)
        {
            foreach (var item in levelBtns)
            {
                if (item.ID == number)
                {
                    return item;
                }
            }

            WelrinorLog.Error("Level [ " + number + " is not initilized");

            // Fallback when no button carries the ID: the first button whose object name begins
            // with the number and a dot, such as "42.", is used.
            string levelStr = "" + number + ".";
            foreach (var item in levelBtns)
            {
                if (item.name.StartsWith(levelStr))
                {
                    return item;
                }
            }
        }

        WelrinorLog.Error(gameObject.name + " MapWorld: Cannot find level: " + number);
        return null;
    }

    public bool IsWorth()
    {
        // After a new unlock, a world is worth handling if it contains the new level or the level
        // just before it. For example, when 41 is unlocked, the world ending at 40 counts too.
        if(LevelSelectController.NewUnlockedLevel > 0)
        {
            return Contains(LevelSelectController.NewUnlockedLevel)
                || Contains(LevelSelectController.NewUnlockedLevel - 1);
        }

        return WelrinorSingleton<UnlockManager>.HasInstance ? Contains(
            WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked) : false;
    }

    public void SetVisibility(bool isNearCamera)
    {
        InitializeLevels(isNearCamera);
    }

    void InitializeLevels(bool val)
    {        
        if (content != null)
            content.SetActive(val);

        // Levels are assigned only on the first time the world becomes visible. Hiding and
        // re-showing the world only toggles the content.
        if (val && !initialized)
        {
            for (int i = 0; i < levelBtns.Length; i++)
            {
                levelBtns[i].SetLevel(minLevel + i);                
            }

            initialized = true;
        }
    }    

    IEnumerator InitLevelCor(bool val)
    {
        CheckLevelInitialized();
        for(int i=0; i<levelBtns.Length; i++)
        {
            // Pauses 0.05 s of real time before buttons 0, 5, 10 and so on, which spreads the
            // setup over several frames.
            if(i % 5 == 0)
                yield return new WaitForSecondsRealtime(0.05f);

            levelBtns[i].SetLevel(minLevel + i);
        }

        initialized = true;
    }
}
