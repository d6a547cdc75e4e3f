/*
 * Builds the UI-loader scene: kept managers for UI sounds, music, toasts and dialogs, and a kept
 * popup canvas whose popups mostly get their own PlaneTweener plane. Each piece is made with
 * Child, its component is read back with GetComponent, and its fields are wired either by plain
 * assignment or through Set by field name. Buttons get their onClick listeners here, pointed at
 * the owning component's methods. FriendRow, BuildDialogButtons, EnemyClips, ShopItem and Popup
 * build the repeated pieces that BuildUILoader asks for, while other builders it calls fill in
 * themes, boosts and buy dialogs.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Order matters wherever a later step reads an earlier object: WelrinorDialog is added
        /// before the exit dialog is registered on it and before BuildBuyDialogs receives it, and
        /// settingPlane and mogasLeaderboardPlane are set before the settings toggles and the
        /// friend row look them up.
        /// </summary>
        static void BuildUILoader()
        {
            // social: UI sounds, music, toasts and dialogs, kept across scenes.
            GameObject sound = Kept("BaseManager");
            // This UI source is bound to SOUND, while the music manager's two sources below are
            // bound to MUSIC.
            WelrinorAudioSource uiSource = Child(sound, "Source", typeof(AudioSource), typeof(WelrinorAudioSource)).GetComponent<WelrinorAudioSource>();
            uiSource.binding = WelrinorAudioSource.SettingBinding.SOUND;
            // The same BaseManager is fetched again with GetComponent on each later line instead
            // of being kept in a local.
            sound.AddComponent<BaseManager>().mySource = uiSource;
            // level: the freed birds' flying sounds, one a bird theme (a bird plays the one of its theme).
            sound.GetComponent<BaseManager>().sfxRescuable.flying = System.Array.ConvertAll(new int[16], i => new AudioClip { name = "BirdFlying" });
            // level: the enemies' clips, one set a rank, and the continue offer's ticking.
            sound.GetComponent<BaseManager>().sfxMinion = EnemyClips("Minion");
            // EnemyClips builds each rank's set from its name, so "Minion" gives MinionEntry,
            // MinionHappy, MinionDie, MinionHit and MinionMock, and MiniBoss and Boss follow the
            // same pattern.
            sound.GetComponent<BaseManager>().sfxMiniBoss = EnemyClips("MiniBoss");
            sound.GetComponent<BaseManager>().sfxBoss = EnemyClips("Boss");
            sound.GetComponent<BaseManager>().continueTimer = new AudioClip { name = "ContinueTimer" };
            GameObject music = Kept("BgMusicManager");
            BgMusicManager bgMusic = music.AddComponent<BgMusicManager>();
            // The music manager has two sources, S1 and S2, each a child carrying both an
            // AudioSource and a WelrinorAudioSource.
            bgMusic.s1 = Child(music, "S1", typeof(AudioSource), typeof(WelrinorAudioSource)).GetComponent<WelrinorAudioSource>();
            bgMusic.s2 = Child(music, "S2", typeof(AudioSource), typeof(WelrinorAudioSource)).GetComponent<WelrinorAudioSource>();
            bgMusic.s1.binding = bgMusic.s2.binding = WelrinorAudioSource.SettingBinding.MUSIC;
            // Looping is set on the underlying AudioSource of each source, not on the
            // WelrinorAudioSource wrapper.
            bgMusic.s1.GetComponent<AudioSource>().loop = bgMusic.s2.GetComponent<AudioSource>().loop = true;
            // winClips holds a single clip.
            bgMusic.winClips = new[] { new AudioClip { name = "Win" } };
            GameObject toast = Kept("WelrinorToast");
            // The CanvasGroup and the Text share one Panel child, so the toaster's two fields
            // point at the same object.
            GameObject toastPanel = Child(toast, "Panel", typeof(CanvasGroup), typeof(Text));
            WelrinorToast toaster = toast.AddComponent<WelrinorToast>();
            toaster.canvasGroup = toastPanel.GetComponent<CanvasGroup>();
            toaster.textUI = toastPanel.GetComponent<Text>();
            GameObject dialogs = Kept("WelrinorDialog");
            // The dialog template is a child of the kept WelrinorDialog object; BuildDialogButtons
            // finishes it before WelrinorDialog is added and given it as dialogUIPrefab.
            WelrinorDialogUI dialogUI = Child(dialogs, "DialogUI", typeof(PlaneTweener), typeof(WelrinorDialogUI)).GetComponent<WelrinorDialogUI>();
            dialogUI.titleText = Child(dialogUI.gameObject, "Title", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
            dialogUI.mainText = Child(dialogUI.gameObject, "Text", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
            BuildDialogButtons(dialogUI);
            dialogs.AddComponent<WelrinorDialog>().dialogUIPrefab = dialogUI;
            // nav: the exit dialog template (the quit-level/restart question) with its own texts and two buttons.
            GameObject exitDialog = Child(dialogs, "ExitDialogUI", typeof(PlaneTweener), typeof(WelrinorExitDialogUI));
            WelrinorExitDialogUI exitUI = exitDialog.GetComponent<WelrinorExitDialogUI>();
            exitUI.titleTxt = Label(exitDialog, "Title");
            exitUI.descriptionTxt = Label(exitDialog, "Text");
            exitUI.disableEscape = Child(exitDialog, "DisableEscape", typeof(DisableWelrinorEscape)).GetComponent<DisableWelrinorEscape>();
            // The two buttons go in through Set by name, while the title, description and escape
            // blocker are plain field assignments.
            Set(exitUI, "button1", Child(exitDialog, "Button1", typeof(Image), typeof(Button), typeof(WelrinorDialogButton)).GetComponent<WelrinorDialogButton>());
            Set(exitUI, "button2", Child(exitDialog, "Button2", typeof(Image), typeof(Button), typeof(WelrinorDialogButton)).GetComponent<WelrinorDialogButton>());
            // The exit dialog is registered on the same WelrinorDialog that holds the generic
            // template.
            dialogs.GetComponent<WelrinorDialog>().welrinorQuitGameDialog = exitUI;
            // nav: the popup canvas and the scene-independent popups, kept across scenes (each with its own plane).
            GameObject popups = Kept("PopupCanvas");
            PopupCanvas popupCanvas = popups.AddComponent<PopupCanvas>();
            // The setting plane made here is reused later by BuildLanguageSettings and by the
            // settings toggles at the end of this method.
            popupCanvas.settingPlane = Child(popups, "SettingPlane", typeof(PlaneTweener)).GetComponent<PlaneTweener>();
            GameObject lifeShop = Child(popups, "LifeShop", typeof(PlaneTweener), typeof(BuyLifeUI));
            popupCanvas.lifeShop = lifeShop.GetComponent<PlaneTweener>();
            BuyLifeUI buyLife = lifeShop.GetComponent<BuyLifeUI>();
            // HeartCounter lists HeartsFull first and HeartsMissing second; description likewise
            // lists LifeCount first and Offer second.
            buyLife.HeartCounter = new[] { Child(lifeShop, "HeartsFull"), Child(lifeShop, "HeartsMissing") };
            buyLife.description = new[] { Child(lifeShop, "LifeCount", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>(),
                Child(lifeShop, "Offer", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>() };
            // economy: the life shop's own texts and its buy button (in its row of the item list).
            buyLife.costText = Child(lifeShop, "Cost", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
            buyLife.lifeCount = Child(lifeShop, "Lives", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
            buyLife.timer = Child(lifeShop, "Timer", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
            // The button sits three levels down, at lifeShop/Items/BuyRow/Buy; buyButton holds the
            // GameObject, so its Button is fetched again to add BuyLife as the listener.
            buyLife.buyButton = Child(Child(Child(lifeShop, "Items"), "BuyRow"), "Buy", typeof(Button));
            buyLife.buyButton.GetComponent<Button>().onClick.AddListener(buyLife.BuyLife);
            // Only the plane's PlaneTweener is stored here; its MogasLBCanvas on the same object
            // is read back at the end of this method to take the friend row.
            popupCanvas.mogasLeaderboardPlane = Child(popups, "MogasLeaderboard", typeof(PlaneTweener), typeof(MogasLBCanvas)).GetComponent<PlaneTweener>();
            // Popup names each object after its component type, so this gives a child named ShopUI
            // with a Plane child stored in its myTweener field.
            Popup<ShopUI>(popups, "myTweener");
            UnlockUI unlock = Popup<UnlockUI>(popups, "myTweener");
            unlock.titleText = Child(unlock.gameObject, "Title", typeof(Text), typeof(G2UText)).GetComponent<G2UText>();
            unlock.titleText.rowId = "ID_UNLOCKED";
            // The Character object goes under the plane that Popup just stored in myTweener, so
            // this line must follow the Popup call.
            Set(unlock, "graphicsSpineAnim", Child(unlock.myTweener.gameObject, "Character", typeof(SkeletonGraphic)).GetComponent<SkeletonGraphic>());
            // BoostDialogUI and ThemeUI keep their planes in fields named content and themePlane,
            // so the field name passed to Popup changes with the type.
            Popup<BoostDialogUI>(popups, "content");
            Popup<ThemeUI>(popups, "themePlane");
            // CollectReward sits on a Collect child of the rewards plane; the SocialRewardsUI is
            // then found again through GetComponentInChildren for its buttons.
            Child(Popup<SocialRewardsUI>(popups, "myTweener").myTweener.gameObject, "Collect", typeof(CollectReward));
            BuildSocialRewardButtons(popups.GetComponentInChildren<SocialRewardsUI>()); // economy2
            CrossPromoUI promo = Popup<CrossPromoUI>(popups, "myTweener");
            promo.titleText = Label(promo.myTweener.gameObject, "Title");
            promo.descriptionText = Label(promo.myTweener.gameObject, "Description");
            // PromoText is nested under the footer's object, so FooterTweener must be set before
            // the next Label call.
            promo.FooterTweener = Child(promo.myTweener.gameObject, "Footer", typeof(TweenMe)).GetComponent<TweenMe>();
            promo.myPromoText = Label(promo.FooterTweener.gameObject, "PromoText");
            HowToPlayHelp howTo = Popup<HowToPlayHelp>(popups, "myTweener");
            howTo.howToPlay = Child(howTo.gameObject, "Title", typeof(Text), typeof(G2UText)).GetComponent<G2UText>();
            howTo.howToPlay.rowId = "ID_HOW_TO_PLAY";
            // social: the sign-in popup (its plane with the Connect and Close buttons), reached from home and from the map.
            FBConnectUI fbConnect = Popup<FBConnectUI>(popups, "myTweener");
            // Connect and Close are children of the plane, not of the popup root.
            Child(fbConnect.myTweener.gameObject, "Connect", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(fbConnect.Connect);
            Child(fbConnect.myTweener.gameObject, "Close", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(fbConnect.Close);
            // These three popups get only their component, with no plane child.
            Child(popups, "CharactersUI", typeof(CharactersUI));
            Child(popups, "RateDialog", typeof(RateDialog));
            Child(popups, "LanguagePopup", typeof(LanguagePopup));
            // themes: the theme gallery's parts and the settings plane's language entry.
            BuildThemeGallery(popups);
            BuildLanguageSettings(popupCanvas.settingPlane.gameObject);
            // shop: the gem shop's content on its plane (products, sale badges and footer, restore button).
            ShopUI shop = popups.GetComponentInChildren<ShopUI>();
            GameObject shopPlane = shop.myTweener.gameObject;
            GameObject products = Child(shopPlane, "Products");
            // Five InAppItem products in this order, then one LevelUpShop, all under Products;
            // ShopItem gives each a productId equal to its object name.
            foreach (string id in new[] { "GemSmall", "GemMedium", "GemLarge", "GemExtraLarge", "GemExtraExtraLarge" })
                ShopItem<InAppItem>(products, id);
            ShopItem<LevelUpShop>(products, "LevelUp1");
            // hosts holds the single Products object that all six items were put under.
            shop.hosts = new[] { products };
            GameObject saleBanner = Child(shopPlane, "SaleBanner", typeof(Image));
            Child(saleBanner, "SaleText", typeof(SaleTextItem));
            Child(saleBanner, "Hot", typeof(HotItem));
            shop.SaleFooter = Child(shopPlane, "SaleFooter", typeof(Image), typeof(TweenMe));
            Child(shop.SaleFooter, "TimeLeft", typeof(Text), typeof(SaleRemainingTimeText));
            // saleObjs lists the banner and the footer together.
            shop.saleObjs = new[] { saleBanner, shop.SaleFooter };
            Child(shopPlane, "RestoreButtonIos", typeof(Image), typeof(Button), typeof(RestoreButtonIos));
            BuildBuyDialogs(dialogs.GetComponent<WelrinorDialog>()); // shop: the buy and pack dialog templates
            BuildBoostPopups(popups); // boosts
            // social: the setting plane's toggles, and the leaderboard plane's friend row (its star holds the level text and the message image).
            GameObject settings = popupCanvas.settingPlane.gameObject;
            settings.AddComponent<PlayPlaneSound>();
            SettingToggle toggles = settings.AddComponent<SettingToggle>();
            toggles.MusicToggle = Child(settings, "Music", typeof(CustomToggle)).GetComponent<CustomToggle>();
            toggles.SoundToggle = Child(settings, "Sound", typeof(CustomToggle)).GetComponent<CustomToggle>();
            toggles.NotificationToggle = Child(settings, "Notification", typeof(CustomToggle)).GetComponent<CustomToggle>();
            toggles.RecordingToggle = Child(settings, "Recording", typeof(CustomToggle)).GetComponent<CustomToggle>();
            // Each toggle's onValueChanged feeds the SettingToggle setter with the matching name,
            // so the four pairs must stay aligned.
            toggles.MusicToggle.onValueChanged.AddListener(toggles.SetMusicEnable);
            toggles.SoundToggle.onValueChanged.AddListener(toggles.SetSoundEnable);
            toggles.NotificationToggle.onValueChanged.AddListener(toggles.SetNotificationEnable);
            toggles.RecordingToggle.onValueChanged.AddListener(toggles.SetRecordingEnable);
            // These three notification and recording controls are plain children, not fields of
            // SettingToggle.
            Child(settings, "LifeNotification", typeof(Image), typeof(LifeNotificationToggleButton));
            Child(settings, "SpinNotification", typeof(Image), typeof(SpinWheelNotificationToggleButton));
            Child(settings, "IosRecording", typeof(Toggle), typeof(IosRecordingToggle));
            MogasLBCanvas board = popupCanvas.mogasLeaderboardPlane.GetComponent<MogasLBCanvas>();
            // The friend template is built inside the board itself and stored as friendPrefab.
            board.friendPrefab = FriendRow(board.gameObject);
        }

        // social: a friend's row (the leaderboard's and the map's): its texts, its star (holding the level text and the
        // message image) and its button, which invites or pokes the friend.
        static MogasLBFriendUI FriendRow(GameObject parent)
        {
            // Button and MogasLBFriendUI share the row object, so FriendClicked is registered on
            // the row's own Button.
            MogasLBFriendUI row = Child(parent, "FriendRow", typeof(Image), typeof(Button), typeof(MogasLBFriendUI)).GetComponent<MogasLBFriendUI>();
            row.GetComponent<Button>().onClick.AddListener(row.FriendClicked);
            row.scoreText = Label(row.gameObject, "Score");
            // Both the name and the photo-name texts carry TruncateName next to their Text.
            row.nameText = Child(row.gameObject, "Name", typeof(Text), typeof(Welrinor.Mogas.TruncateName)).GetComponent<Welrinor.Mogas.TruncateName>();
            row.alternatePhotoText = Child(row.gameObject, "PhotoName", typeof(Text), typeof(Welrinor.Mogas.TruncateName)).GetComponent<Welrinor.Mogas.TruncateName>();
            GameObject star = Child(row.gameObject, "Star", typeof(Image));
            Child(star, "Level", typeof(WelrinorText));
            Child(star, "Message", typeof(Image));
            // LBStar is added only after its Level and Message children exist.
            row.star = star.AddComponent<LBStar>();
            return row;
        }

        // nav: the dialog template's button template, its X close button and the overlay that lights a map button
        // (a tap on the dark background closes the dialog, as the X does).
        static void BuildDialogButtons(WelrinorDialogUI dialogUI)
        {
            // buttonPrefab is a template: once its text child is attached, it is deactivated.
            dialogUI.buttonPrefab = Child(dialogUI.gameObject, "ButtonTemplate", typeof(Image), typeof(Button), typeof(WelrinorDialogButton)).GetComponent<WelrinorDialogButton>();
            dialogUI.buttonPrefab.myText = Child(dialogUI.buttonPrefab.gameObject, "Text", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            dialogUI.buttonPrefab.gameObject.SetActive(false);
            dialogUI.disableEscape = Child(dialogUI.gameObject, "DisableEscape", typeof(DisableWelrinorEscape)).GetComponent<DisableWelrinorEscape>();
            dialogUI.closeButton = Child(dialogUI.gameObject, "Close", typeof(Image), typeof(Button)).GetComponent<Button>();
            // ButtonClicked gets an empty id here and on the dark background below.
            dialogUI.closeButton.onClick.AddListener(() => dialogUI.ButtonClicked(""));
            OverlayButtonController overlay = Child(dialogUI.gameObject, "Overlay", typeof(OverlayButtonController)).GetComponent<OverlayButtonController>();
            Button dark = Child(overlay.gameObject, "DarkBG", typeof(Image), typeof(Button)).GetComponent<Button>();
            dark.onClick.AddListener(() => dialogUI.ButtonClicked(""));
            // darkBGOverlay and overlayButton receive components, while Hand receives the bare
            // GameObject.
            Set(overlay, "darkBGOverlay", dark);
            Set(overlay, "overlayButton", Child(overlay.gameObject, "Button", typeof(Image), typeof(Button), typeof(WelrinorButtonInteractable)).GetComponent<WelrinorButtonInteractable>());
            Set(overlay, "Hand", Child(overlay.gameObject, "Hand", typeof(Image)));
            dialogUI.overlayBtnCtrl = overlay;
        }

        // level: an enemy rank's clips.
        static BaseManager.CharEnemy EnemyClips(string rank)
        {
            // Each of the five clips is a new AudioClip with only its name set, the rank followed
            // by a fixed suffix.
            return new BaseManager.CharEnemy { entry = new AudioClip { name = rank + "Entry" }, happy = new AudioClip { name = rank + "Happy" },
                die = new AudioClip { name = rank + "Die" }, hit = new AudioClip { name = rank + "Hit" }, Mock = new AudioClip { name = rank + "Mock" } };
        }

        // shop: one product button; its pre-sale count sits in its own group, its discount badge holds its text.
        static T ShopItem<T>(GameObject parent, string productId) where T : InAppItem
        {
            // typeof(T) is added to the object, so GetComponent<T> finds it for gem items and for
            // LevelUpShop alike, since T must derive from InAppItem.
            T item = Child(parent, productId, typeof(Image), typeof(Button), typeof(T)).GetComponent<T>();
            item.productId = productId;
            // Count sits two levels down, under a PreSale object.
            item.preSaleCount = Child(Child(item.gameObject, "PreSale"), "Count", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            item.hangerDiscount = Child(item.gameObject, "Discount", typeof(TMPro.TextMeshProUGUI), typeof(SaleItem)).GetComponent<SaleItem>();
            return item;
        }

        // nav: a popup under the popup canvas with its own PlaneTweener in the named field.
        static T Popup<T>(GameObject parent, string planeField) where T : Component
        {
            // The object is named after typeof(T).Name, e.g. UnlockUI for Popup<UnlockUI>.
            GameObject go = Child(parent, typeof(T).Name, typeof(T));
            T popup = go.GetComponent<T>();
            // planeField must name a field of T that takes a PlaneTweener; the plane is always a
            // child named Plane.
            Set(popup, planeField, Child(go, "Plane", typeof(PlaneTweener)).GetComponent<PlaneTweener>());
            return popup;
        }
    }
}
