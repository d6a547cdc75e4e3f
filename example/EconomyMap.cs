/*
 * Builds the map scene's economy and social UI and registers the popups and clip events it relies
 * on. BuildMapEconomy creates root objects for the top bar, the gift fly-ins, the map buttons, the
 * post-level popup and the friends map. It passes the top bar to BuildMapCoins and hands the
 * spin-wheel and local-gift buttons to ShowAdPopup, so those must exist before that wiring runs.
 * RegisterEconomyPrefabs registers factories by name, including CoinsUI, the name BuildMapCoins
 * loads through Resources. Its clip curves target the GiftBox0 to GiftBox2 children that
 * BuildMapEconomy creates. BuildSocialRewardButtons and AppPromoButton fill in objects passed to
 * them.
 */
using Ignite.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        // economy: the map's top bar (gems, lives, life timer, buy life), gift fly-in, timed gift, spin wheel, quests, rewarded video, post-level popups.
        static void BuildMapEconomy()
        {
            // The top bar is its own root canvas with a raycaster, so its buttons receive clicks
            // independently of other canvases.
            GameObject bar = new GameObject("TopBar", typeof(Canvas), typeof(GraphicRaycaster), typeof(TopBar));
            Child(bar, "Gems", typeof(Text), typeof(GemCounter));
            GameObject lives = Child(bar, "Lives", typeof(Text), typeof(WelrinorText), typeof(LifeCounter));
            // The life counter spawns its hearts through a PrefabSpawner on a Hearts child of the
            // Lives object.
            lives.GetComponent<LifeCounter>().spawner = Child(lives, "Hearts", typeof(PrefabSpawner)).GetComponent<PrefabSpawner>();
            Child(bar, "MaxLives", typeof(Text), typeof(MaxLifeCounter));
            LifeTimer timer = Child(bar, "LifeTimer", typeof(LifeTimer)).GetComponent<LifeTimer>();
            // The timer writes the life count into the same text that the Lives counter uses, so
            // both show the same value.
            timer.lifeCountText = lives.GetComponent<WelrinorText>();
            timer.lifeTimerText = Child(timer.gameObject, "Time", typeof(Text), typeof(UnicodeManualText)).GetComponent<UnicodeManualText>();
            // The buy-life button is only given its components here; no listener is added.
            Child(bar, "BuyLife", typeof(Button), typeof(BuyLifeButton));

            GameObject gifts = new GameObject("GiftUI");
            GiftUI giftUI = gifts.AddComponent<GiftUI>();
            // The gift UI gets the top bar so flying gifts can reach its counters.
            giftUI.giftTopBar = bar.GetComponent<TopBar>();
            // Seven movers, one per gift kind, are all built by Mover and start inactive, each
            // with an Effect child.
            giftUI.gemMover = Mover(gifts, "GemMover");
            giftUI.lifeMover = Mover(gifts, "LifeMover");
            giftUI.bombMover = Mover(gifts, "BombMover");
            giftUI.colorfulMover = Mover(gifts, "ColorfulMover");
            giftUI.arrowMover = Mover(gifts, "ArrowMover");
            giftUI.fireballMover = Mover(gifts, "FireballMover");
            giftUI.snakeMover = Mover(gifts, "SnakeMover");
            // The boosts' counters, shown while a boost gift flies to them.
            giftUI.giftBoostUI = Child(gifts, "GiftBoostUI", typeof(TweenMe)).GetComponent<TweenMe>();
            // Hidden until a boost gift is flying.
            giftUI.giftBoostUI.gameObject.SetActive(false);

            GameObject buttons = new GameObject("MapButtons");
            // The local gift sits two levels down, under a LocalGiftParent object inside
            // MapButtons.
            LocalGiftUI localGift = Child(Child(buttons, "LocalGiftParent"), "LocalGift", typeof(Button), typeof(LocalGiftUI)).GetComponent<LocalGiftUI>();
            localGift.GetComponent<Button>().onClick.AddListener(localGift.ButtonClicked);
            // The gift's timer text lives at TimerBase/Time and is set by field name.
            Set(localGift, "timerText", Child(Child(localGift.gameObject, "TimerBase"), "Time", typeof(Text), typeof(UnicodeManualText)).GetComponent<UnicodeManualText>());
            GameObject window = Child(buttons, "FreeGiftUI", typeof(PlaneTweener), typeof(FreeGiftUI));
            FreeGiftUI freeGift = window.GetComponent<FreeGiftUI>();
            // Linking the local gift to the free-gift window lets the button open it.
            Set(localGift, "giftWindowUI", freeGift);
            var boxes = new System.Collections.Generic.List<GiftBox>();
            for (int i = 0; i < 3; i++)
            {
                // Boxes are named GiftBox0 to GiftBox2. The clip curves registered in
                // RegisterEconomyPrefabs address exactly these names, so renaming them breaks that
                // link.
                GameObject b = Child(window, "GiftBox" + i, typeof(Animator), typeof(Button), typeof(GiftBox));
                GiftBox box = b.GetComponent<GiftBox>();
                // Each box's Animator and Button are stored on it by field name, and its click
                // runs OnCollectReward on that same box.
                Set(box, "animController", b.GetComponent<Animator>());
                Set(box, "button", b.GetComponent<Button>());
                b.GetComponent<Button>().onClick.AddListener(box.OnCollectReward);
                boxes.Add(box);
            }
            // The list keeps creation order 0, 1, 2.
            Set(freeGift, "giftBoxes", boxes);
            Set(freeGift, "tween", window.GetComponent<PlaneTweener>());
            Button closeGift = Child(window, "Close", typeof(Image), typeof(Button)).GetComponent<Button>();
            // The close button's listener is added before the button is stored on the window, and
            // both point at the same Button.
            closeGift.onClick.AddListener(freeGift.Close);
            Set(freeGift, "closeButton", closeGift);
            // Its animator starts after the open tween; the UFO clip drops the three boxes.
            Animator ufo = window.AddComponent<Animator>();
            ufo.enabled = false;
            Set(freeGift, "anim", ufo);
            // The window is built inactive and stays hidden until the local gift opens it.
            window.SetActive(false);

            SpinWheelButton spin = Child(buttons, "SpinWheelButton", typeof(Button), typeof(SpinWheelButton)).GetComponent<SpinWheelButton>();
            // The spin button is told the MapButtons transform as its parent, the same as the
            // quest button below.
            spin.parent = buttons.transform;
            // economy: the quest button, which wiggles while a finished quest waits for its claim.
            Child(buttons, "QuestButton", typeof(Button), typeof(QuestButton), typeof(Animation), typeof(QuestWiggleAnimator)).GetComponent<QuestButton>().parent = buttons.transform;
            // social: the invite-friends button, and the cross-promotion button that opens the store directly from the map.
            Child(buttons, "AddFbFriendButton", typeof(Image), typeof(Button), typeof(AddFbFriendButton));
            // directAppStore is set only on this map copy of the promo button.
            AppPromoButton(buttons).directAppStore = true;
            RewardedVideoGiftButton video = Child(buttons, "RewardedVideoGift", typeof(Button), typeof(RewardedVideoGiftButton)).GetComponent<RewardedVideoGiftButton>();
            // The rewarded-video button gets MapButtons as the parent for its pre-roll popup, and
            // its Gems text shows the reward.
            video.preRollParent = buttons.transform;
            video.coins = Child(video.gameObject, "Gems", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
            // The map's post-level popups (pending gifts, admin gift, rewards of a new level).
            ShowAdPopup popup = new GameObject("ShowAdPopup").AddComponent<ShowAdPopup>();
            // The popup keeps the spin and local-gift buttons by field name, so those two must be
            // built before this runs.
            Set(popup, "spinWheelButton", spin);
            Set(popup, "localGiftButton", localGift);
            // The coin counter is added to the same top bar as gems and lives.
            BuildMapCoins(bar);
            // social: the friends' faces on the level buttons, made from its row.
            MogasFriendsMap friends = new GameObject("MogasFriendsMap", typeof(MogasFriendsMap)).GetComponent<MogasFriendsMap>();
            // The friend row becomes a template and is switched off, so only copies of it show on
            // the map.
            friends.friendPrefab = FriendRow(friends.gameObject);
            friends.friendPrefab.gameObject.SetActive(false);
        }

        // social: a cross-promotion button: its icon, the icon's animation and the "new game" footer with its text.
        static AppPromoAdButton AppPromoButton(GameObject parent)
        {
            // The Image and Animation are added with the button and then assigned to its img and
            // anim fields.
            AppPromoAdButton promo = Child(parent, "AppPromoAdButton", typeof(Image), typeof(Animation), typeof(Button), typeof(AppPromoAdButton)).GetComponent<AppPromoAdButton>();
            promo.img = promo.GetComponent<Image>();
            promo.anim = promo.GetComponent<Animation>();
            promo.newGameFooter = Child(promo.gameObject, "NewGameFooter");
            // The footer holds a single Text child.
            Child(promo.newGameFooter, "Text", typeof(Text));
            return promo;
        }

        // economy2: the top bar's coin counter and the coins that fly to it (GlobalCoinsUI, its CoinsUI prefab).
        static void BuildMapCoins(GameObject bar)
        {
            GameObject counter = Child(bar, "Coins", typeof(Text), typeof(WelrinorText), typeof(UpdateCoinsUI));
            // The counter is set to the GOLD type and writes into the WelrinorText on its own
            // object.
            counter.GetComponent<UpdateCoinsUI>().myType = UpdateCoinsUI.Type.GOLD;
            counter.GetComponent<UpdateCoinsUI>().uiText = counter.GetComponent<WelrinorText>();
            GlobalCoinsUI coins = new GameObject("GlobalCoinsUI", typeof(Canvas), typeof(GlobalCoinsUI)).GetComponent<GlobalCoinsUI>();
            // Loads the CoinsUI resource, the same name as the factory registered in
            // RegisterEconomyPrefabs, and keeps its CoinsUI component as the template.
            coins.coinsUIPrefab = Resources.Load<GameObject>("CoinsUI").GetComponent<CoinsUI>();
            coins.finalPosition = counter.transform;
            // A backup end point is kept inactive next to the counter, beside the counter's own
            // transform.
            coins.finalBackupPosition = Child(bar, "CoinsBackup").transform;
            coins.finalBackupPosition.gameObject.SetActive(false);
            // The default spawn point is a child of the GlobalCoinsUI object.
            coins.defaultPosition = Child(coins.gameObject, "Spawn").transform;
        }

        // economy2: the social rewards popup's reward buttons, one for each action from the sign-in down, and its
        // collect button's parts.
        static void BuildSocialRewardButtons(SocialRewardsUI ui)
        {
            // One button per RewardAction value, in the order Enum.GetValues returns them, which
            // is sorted by underlying value.
            foreach (RewardAction action in System.Enum.GetValues(typeof(RewardAction)))
            {
                // Each button is named from the enum member plus "Reward", under the popup's
                // tweener object.
                GameObject b = Child(ui.myTweener.gameObject, action + "Reward", typeof(Image), typeof(Button), typeof(SocialRewardActionButton));
                SocialRewardActionButton button = b.GetComponent<SocialRewardActionButton>();
                button.action = action;
                button.rewardQuantity = Child(b, "Quantity", typeof(TextMeshProUGUI), typeof(WelrinorText)).GetComponent<WelrinorText>();
            }
            // Searching inactive children too finds the collect button even while the popup is
            // hidden. It is given a TweenMe and a Quantity text.
            CollectReward collect = ui.GetComponentInChildren<CollectReward>(true);
            collect.gameObject.AddComponent<TweenMe>();
            collect.quantity = Child(collect.gameObject, "Quantity", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
        }

        // A gift icon that flies to its counter: its first child is the particle effect.
        static GameObject Mover(GameObject parent, string name)
        {
            // The mover's first child is its Effect; callers rely on that ordering.
            GameObject m = Child(parent, name, typeof(CanvasGroup), typeof(MoveMe));
            Child(m, "Effect");
            m.SetActive(false);
            return m;
        }

        // economy: the popups the map's buttons load from Resources.
        static void RegisterEconomyPrefabs()
        {
            EngineHost.AddPrefab("WelrinorQuestUI", () =>
            {
                GameObject ui = new GameObject("WelrinorQuestUI", typeof(WelrinorQuestUI));
                // The quest popup always has exactly three tasks, Task0 to Task2.
                WelrinorQuestTaskUI[] tasks = new WelrinorQuestTaskUI[3];
                for (int i = 0; i < 3; i++) tasks[i] = Child(ui, "Task" + i, typeof(WelrinorQuestTaskUI)).GetComponent<WelrinorQuestTaskUI>();
                // economy2: each task's own texts, icon and progress bar, and the popup's reward texts.
                foreach (WelrinorQuestTaskUI t in tasks)
                {
                    t.icon = Child(t.gameObject, "Icon", typeof(Image)).GetComponent<Image>();
                    // The progress fill is a ProgressBar_Controller set by field name. The icon,
                    // mission and progress texts go into public fields.
                    Set(t, "fill", Child(t.gameObject, "Fill", typeof(ProgressBar_Controller)).GetComponent<ProgressBar_Controller>());
                    t.mission = Child(t.gameObject, "Mission", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
                    t.progress = Child(t.gameObject, "Progress", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
                }
                WelrinorQuestUI quest = ui.GetComponent<WelrinorQuestUI>();
                quest.collectWinText = Child(ui, "CollectWin", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
                quest.rewardQuantity = Child(ui, "RewardQuantity", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
                quest.footerText = Child(ui, "Footer", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
                Set(quest, "collectedWinText", Child(ui, "CollectedWin", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>());
                // The task array is assigned only after every task's parts exist.
                ui.GetComponent<WelrinorQuestUI>().taskList = tasks;
                Button claim = Child(ui, "Claim", typeof(Button)).GetComponent<Button>();
                ui.GetComponent<WelrinorQuestUI>().rewardButton = claim;
                // Claim is kept as the popup's reward button and calls ClaimReward when clicked.
                claim.onClick.AddListener(ui.GetComponent<WelrinorQuestUI>().ClaimReward);
                // Its close button hides the popup; the quest button shows it again.
                Child(ui, "Close", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => ui.SetActive(false));
                return ui;
            });
            EngineHost.AddPrefab("SpinWheelUI", () =>
            {
                GameObject ui = new GameObject("SpinWheelUI", typeof(PlaneTweener), typeof(SpinWheelUI));
                SpinWheelUI wheel = ui.GetComponent<SpinWheelUI>();
                // The tweener is set by field name on the wheel, from the same object.
                Set(wheel, "myTweener", ui.GetComponent<PlaneTweener>());
                wheel.close = Child(ui, "Close", typeof(Image), typeof(Button), typeof(WelrinorButtonInteractable)).GetComponent<WelrinorButtonInteractable>();
                // The close listener is added through the WelrinorButtonInteractable's button
                // field.
                wheel.close.button.onClick.AddListener(wheel.Close);
                wheel.buySpinButton = Child(ui, "BuySpin", typeof(Image), typeof(Button), typeof(TweenMe)).GetComponent<TweenMe>();
                // The buy-spin control is a TweenMe whose Button calls BuySpinClicked.
                wheel.buySpinButton.GetComponent<Button>().onClick.AddListener(wheel.BuySpinClicked);
                wheel.wheel = Child(ui, "Wheel", typeof(LuckyWheel)).GetComponent<LuckyWheel>();
                wheel.spinNowText = Child(ui, "SpinNow", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
                // The free-spin countdown is at FreeSpinTimer/Time.
                wheel.nextFreeSpinText = Child(Child(ui, "FreeSpinTimer"), "Time", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
                wheel.buySpinPrice = Child(ui, "Price", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
                return ui;
            });
            EngineHost.AddPrefab("RateDialogUI", () =>
            {
                // Its Rate now and Later buttons.
                GameObject ui = new GameObject("RateDialogUI", typeof(PlaneTweener), typeof(RateDialogUI));
                Child(ui, "RateNow", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(ui.GetComponent<RateDialogUI>().RateNow);
                Child(ui, "Later", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(ui.GetComponent<RateDialogUI>().LaterClicked);
                return ui;
            });
            EngineHost.AddPrefab("RewardedVideoPreRoll", () =>
            {
                // Its Watch button and its "don't show again" box, unticked.
                GameObject ui = new GameObject("RewardedVideoPreRoll", typeof(PlaneTweener), typeof(RewardedVideoPreRoll));
                RewardedVideoPreRoll preRoll = ui.GetComponent<RewardedVideoPreRoll>();
                Child(ui, "Watch", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(preRoll.VideoAdButtonClick);
                Toggle dontShow = Child(ui, "DontShowAgain", typeof(Toggle)).GetComponent<Toggle>();
                // isOn is set before the listener is attached, so this initial value does not call
                // DontShowPreRoll.
                dontShow.isOn = false;
                dontShow.onValueChanged.AddListener(preRoll.DontShowPreRoll);
                return ui;
            });
            // economy2: the flying coins, and the gift box clips (the picked box reveals and pays, the others only reveal).
            EngineHost.AddPrefab("CoinsUI", () =>
            {
                // Template for each flying coin: a CanvasGroup and a Count text child.
                GameObject ui = new GameObject("CoinsUI", typeof(CanvasGroup), typeof(CoinsUI));
                Child(ui, "Count", typeof(Text));
                return ui;
            });
            // The "reveal" clip gets the show event at 0.5 and the give event at 1.
            // "reveal_without_flash" gets only the show event at 0.5.
            EngineHost.AddClipEvent("reveal", "AnimEvent_ShowUncollectedReward", null, 0.5f);
            EngineHost.AddClipEvent("reveal", "AnimEvent_GiveSelectedReward", null, 1f);
            EngineHost.AddClipEvent("reveal_without_flash", "AnimEvent_ShowUncollectedReward", null, 0.5f);
            // One curve per gift box, with the fourth argument rising by 0.2 per box: GiftBox0
            // gets 1, GiftBox1 gets 1.2 and GiftBox2 gets 1.4.
            for (int i = 0; i < 3; i++) EngineHost.AddClipCurve("FreeGiftUI", "GiftBox" + i, true, 1f + 0.2f * i);
        }
    }
}
