/*
 * Drives one level button on the map. SetLevel binds it to a level number, then shows stars, name,
 * sprite and any special effect, or swaps the face for an achievement box on achievement levels.
 * Clicking an unlocked button records it as the last visited level and opens the play dialog.
 * Friend markers from the scene's friends map are rebuilt under the button on each SetLevel and
 * again when the friends list changes, fanned out above it.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;
using Welrinor.Mogas;

public class SelectLevel : Welrinor.WelrinorButtonInteractable
{
    [HideInInspector]
    public bool IsActive;
    public LevelButtonTheme theme;

    public int ID;
    public WelrinorText MapName;
    public LevelStars StarContainer;
    public Button btn;
    public Image bgroundSprite;
    Animation myAnimation;

    [SerializeField]
    GameObject starBase;

    public bool IsUnlocked { get { return LevelPlayerPrefs.GetUnlock(ID); } }
    /// <summary>
    /// On the final level, played means a saved score above zero; on other levels it means a later
    /// level is unlocked, so ID 5 counts as played once MaxLevelUnlocked reaches 6.
    /// </summary>
    bool IsPlayed { get { return (ID == LevelSelectController.MAXLEVEL ? LevelPlayerPrefs.GetScore(ID) > 0 : WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked > ID); } }

    MapAchievementBox myAchievementBox;

    /// <summary>
    /// Ascending world Y, so a sort with this puts the lowest button first.
    /// </summary>
    public static int HeightComparer(SelectLevel x, SelectLevel y)
    {
        return x.transform.position.y.CompareTo(y.transform.position.y);
    }

    public static bool IsFirstPairLevel(int id)
    {
        // True when the position within a world is odd or zero: if WORLD_SIZE were 20, id 21 gives
        // 1 (true), id 22 gives 2 (false) and id 40 gives 0 (true).
        var mod = id % UnlockManager.WORLD_SIZE;
        return (mod % 2 == 1) || mod == 0;
    }

    protected void OnEnable()
    {
        base.OnEnable();
        // Re-reads the saved unlock state each time the button is shown again.
        IsInteractable = IsUnlocked;
    }

    protected override void OnClick()
    {
        base.OnClick();
        // Checked again here, so a click that reaches a locked button does nothing.
        if (IsUnlocked)
        {
            LevelSelectController.LastVisit = ID;
            LevelSelectController.ShowPlayDialog(ID);
        }
    }

    private void SpawnAchievementBox()
    {
        // Runs at most once per button. The name is hidden and the background set to alpha 0.01,
        // so the box takes over the usual face.
        if (myAchievementBox == null)
        {
            MapName.gameObject.SetActive(false);
            bgroundSprite.color = new Color(1, 1, 1, 0.01f);
            

            var achievementBox = Instantiate<GameObject>(BranchPairSetup.Instance.MapAchievementBoxPrefab);
            // Parented with world position kept, then moved onto the button's own position so the
            // box sits centred on it.
            achievementBox.transform.SetParent(this.transform, true);
            achievementBox.transform.position = this.transform.position;
            achievementBox.SetActive(true);
            var boxComponent = achievementBox.GetComponent<MapAchievementBox>();
            boxComponent.Initialize(ID);

            myAchievementBox = boxComponent;
        }
    }

    public void SetLevel(int id)
    {        
        // Looked up when not assigned, because the non-achievement branch below sets its
        // interactable flag.
        if (btn==null)
        {
            btn = GetComponent<Button>();
        }
        ID = id;

        var star = LevelPlayerPrefs.GetStar(ID);
        // Stars show only for unlocked levels.
        StarContainer.gameObject.SetActive(IsUnlocked);
        StarContainer.SetStars(star,ID);

        if (WelrinorSingleton<WelrinorMapAchievementManager>.Instance.IsAchievementLevel(ID))
        {
            SpawnAchievementBox();
        }
        else
        {
            if (myAnimation == null)
                myAnimation = bgroundSprite.GetComponent<Animation>();
            MapName.Set(ID.ToString());

            // A power level is the final level or one that unlocks an animal, boost, character
            // theme or baby bird theme; level 1 is excluded on the next line.
            var isPower =
                ID == LevelSelectController.MAXLEVEL ||
                WelrinorSingleton<UnlockManager>.Instance.ToUnlockAnimal(ID) != Goods.UnlockType.None ||
                WelrinorSingleton<UnlockManager>.Instance.ToUnlockBoost(ID) != Goods.UnlockType.None ||
                WelrinorSingleton<UnlockManager>.Instance.ToUnlockCharacterTheme(ID) != Goods.UnlockType.None ||
                    WelrinorSingleton<UnlockManager>.Instance.ToUnlockBabyBirdTheme(ID) != RescueBirdTheme.None;
            isPower = isPower && ID > 1;
            btn.interactable = IsUnlocked;
            SetButtonSprite(isPower);
            if (IsUnlocked)
                MapName.gameObject.SetActive(true);
            else
            {
                MapName.gameObject.SetActive(false);
            }
        }
        AddFriends();

         // Removing before adding leaves exactly one subscription on the static event however many
         // times SetLevel runs.
         MogasFriendsMap.FriendsUpdated -= AddFriends;
        MogasFriendsMap.FriendsUpdated += AddFriends;
    }

    void AddFriends()
    {

        // Each run drops the subscription; the next SetLevel adds it back.
        MogasFriendsMap.FriendsUpdated -= AddFriends;
        // The Unity null check makes a destroyed button that is still subscribed do nothing.
        if (this != null && WelrinorSingletonScene<MogasFriendsMap>.HasInstance)
        {
            // Existing markers, inactive ones included, are destroyed first, so repeated runs
            // don't stack duplicates.
            MogasLBFriendUI[] OldFriends = transform.GetComponentsInChildren<MogasLBFriendUI>(true);

            foreach(MogasLBFriendUI ThisFriend in OldFriends)
            {
                Destroy(ThisFriend.gameObject);
            }

            var friends = WelrinorSingletonScene<MogasFriendsMap>.Instance.GetMapFriends(ID);

            for(int i = 0;i < friends.Count;i++)
            {

                var friendObj = WelrinorSingletonScene<MogasFriendsMap>.Instance.GetNewFriend();
                friendObj.gameObject.SetActive(true);
                friendObj.Initialize(friends[i]);
                SetFriendPosition(friendObj.transform, transform, i);

            }
           
        }


    }

    void SetFriendPosition(Transform friendTransform, Transform levelTransform, int friendNumberAtLevel)
    {

        // On the highest unlocked level every index shifts by one, so the first friend skips the
        // centre slot.
        if(WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked == ID)
        {
            friendNumberAtLevel++;
        }

        // Integer division plus the sign flip below turn indices 0 to 4 into offsets 0, -1, +1,
        // -2, +2, alternating left and right of centre.
        var moreUp = (friendNumberAtLevel + 1) / 2;

        if(friendNumberAtLevel % 2 != 0)
        {

            moreUp = -moreUp;

        }



        // Each marker is raised above the button and moved sideways by its offset times a fixed
        // step.
        friendTransform.position = levelTransform.position + (WelrinorUILib.LerpResolution(0.59f, 0.46f) * Vector3.up) + (moreUp * WelrinorUILib.LerpResolution(0.35f, 0.31f) * Vector3.right);

        // Tilt scales with the offset, so outer markers lean further and the two sides lean
        // opposite ways.
        friendTransform.Rotate(new Vector3(0,0,WelrinorUILib.LerpResolution(-40,-40) * moreUp));

        // Parented after placement with world position kept, so the position just computed stays,
        // and the next AddFriends finds the marker among its children.
        friendTransform.SetParent(levelTransform, true);
    }

    void SetButtonSprite(bool isPower)
    {
        var sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevel(ID);
        // Off by default on every call; only the highest unlocked non-dragon level turns it back
        // on below.
        myAnimation.enabled = false;

        bool isHighestLevel = WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked == ID;

        if (IsUnlocked)
        {
            bgroundSprite.sprite = sprite.unlockedLevel;
            if (isHighestLevel)
            {
                myAnimation.enabled = !GlobalData.IsDragonLevel(ID);
            }
        }
        else
        {
            bgroundSprite.sprite = sprite.lockedLevel;
        }
        IsInteractable = IsUnlocked;
        // Dragon levels hide the background sprite and rely on the effect spawned below for their
        // look.
        bgroundSprite.enabled = !GlobalData.IsDragonLevel(ID);


        // The previous call's effect is destroyed first, so a rebound button holds at most one
        // effect.
        if (spawnedEffect != null)
        {
            Destroy(spawnedEffect);
            spawnedEffect = null;
        }

        GameObject effect = null;
        // Dragon levels pick a boss, mini-boss or minion effect, each with a destroyed form once
        // played; other levels get the special effect only when they are power levels at or beyond
        // the highest unlocked level.
        if (GlobalData.IsDragonLevel(ID))
        {

            if (GlobalData.IsDragonDoubleBossLevel(ID))
            {
                effect = IsPlayed ? WelrinorSingletonSafe<SpriteLoader>.Instance.effects.bossMapButtonDestroyed : WelrinorSingletonSafe<SpriteLoader>.Instance.effects.bossMapButton;
            }
            else if (GlobalData.IsDragonMiniBossLevel(ID))
            {
                effect = IsPlayed ? WelrinorSingletonSafe<SpriteLoader>.Instance.effects.miniBossMapButtonDestroyed : WelrinorSingletonSafe<SpriteLoader>.Instance.effects.miniBossMapButton;
            }
            else
            {
                effect = IsPlayed ? WelrinorSingletonSafe<SpriteLoader>.Instance.effects.minionMapButtonDestroyed : WelrinorSingletonSafe<SpriteLoader>.Instance.effects.minionMapButton;
            }
        }
        else if (isPower && ID >= WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked)
        {
            effect = WelrinorSingletonSafe<SpriteLoader>.Instance.effects.specialMapButton;
        }

        if (effect != null)
        {
            spawnedEffect = Instantiate(effect);
            spawnedEffect.transform.SetParent(transform, false);

            if (GlobalData.IsDragonLevel(ID))
            {
                // The effect was just added as the last child; moving it back one slot puts it
                // before the previously last child, and the clamp keeps the index in range.
                int spriteLayer = Mathf.Clamp(spawnedEffect.transform.GetSiblingIndex() - 1, 0, transform.childCount - 1);
                spawnedEffect.transform.SetSiblingIndex(spriteLayer);
            }
        }
    }

    /// <summary>
    /// The effect instance this button owns; SetButtonSprite destroys and replaces it.
    /// </summary>
    GameObject spawnedEffect;
}
