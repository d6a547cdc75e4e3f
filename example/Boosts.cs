/*
 * Fills in the boost UI of several scenes and registers the boost-related prefab factories.
 * BuildBoostPopups finds components that already sit on the popup canvas, searching inactive
 * children too, and attaches the labels, audio, offers and close buttons they reference.
 * BuildPreLevelBoosts and BuildBoostBar add rows of slots through BoostSlot. HelpScreenContent is
 * used twice: it is called directly for the copy placed under the help screen, and
 * RegisterBoostPrefabs also registers it as a factory. Every factory passed to
 * EngineHost.AddPrefab is a lambda, so each call builds a new hierarchy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        // boosts: the boost dialog's pack offers, the unlock popup's boost icon, the help screen and the
        // how-to-play page of the popup canvas (scene 1).
        static void BuildBoostPopups(GameObject popups)
        {
            // Passing true makes GetComponentInChildren include inactive children, so the dialog
            // is found even while its popup is hidden.
            BoostDialogUI dialog = popups.GetComponentInChildren<BoostDialogUI>(true);
            // Every label, offer and close button of the dialog goes under its content object, not
            // under the dialog root.
            GameObject plane = dialog.content.gameObject;
            dialog.titleText = Label(plane, "Title");
            dialog.descriptionText = Label(plane, "Description");
            // The audio child gets both a plain AudioSource and the WelrinorAudioSource, and only
            // the latter is kept on the dialog.
            dialog.myAudio = Child(dialog.gameObject, "Audio", typeof(AudioSource), typeof(WelrinorAudioSource)).GetComponent<WelrinorAudioSource>();
            dialog.myAudio.binding = WelrinorAudioSource.SettingBinding.SOUND;
            // One offer per pack size, named Buy3, Buy5 and Buy10. The same number is stored in
            // the item's count field.
            foreach (int count in new[] { 3, 5, 10 })
            {
                GameObject offer = Child(plane, "Buy" + count, typeof(Image), typeof(Button), typeof(BuyBoostItemUI));
                BuyBoostItemUI item = offer.GetComponent<BuyBoostItemUI>();
                item.count = count;
                GameObject art = Child(offer, "Art");
                // Each offer gets its own seven art children, passed by field name through Set.
                // The array order (Bomb, Magic, Fireball, Snake, PlusBalls, Paint, Arrow) is the
                // order the item receives them in.
                Set(item, "BoostObjects", new[] { Child(art, "Bomb"), Child(art, "Magic"), Child(art, "Fireball"), Child(art, "Snake"),
                    Child(art, "PlusBalls"), Child(art, "Paint"), Child(art, "Arrow") });
            }
            Child(plane, "Close", typeof(Button)).GetComponent<Button>().onClick.AddListener(dialog.ClosePressed);
            // The flying icon is a template object kept on the dialog root and switched off right
            // away, so only copies of it are ever seen.
            dialog.imgPrefab = Child(dialog.gameObject, "FlyingIcon", typeof(Image));
            dialog.imgPrefab.SetActive(false);

            UnlockUI unlock = popups.GetComponentInChildren<UnlockUI>(true);
            // On the unlock popup, the description, boost icon and close button all hang under its
            // tweener's object rather than under the popup root.
            unlock.descriptionText = Label(unlock.myTweener.gameObject, "Description");
            WelrinorAudioSource unlockAudio = Child(unlock.gameObject, "Audio", typeof(AudioSource), typeof(WelrinorAudioSource)).GetComponent<WelrinorAudioSource>();
            unlockAudio.binding = WelrinorAudioSource.SettingBinding.SOUND;
            // The audio source goes into a field that is set by name through Set, unlike the
            // dialog's public myAudio.
            Set(unlock, "welrinorAudioSource", unlockAudio);
            unlock.boostItem = Child(unlock.myTweener.gameObject, "BoostIcon", typeof(Image), typeof(BoostItem)).GetComponent<BoostItem>();
            Child(unlock.myTweener.gameObject, "Close", typeof(Button)).GetComponent<Button>().onClick.AddListener(unlock.Close);

            // The help screen's content is placed under it; once closed (destroyed) it is loaded again from Resources.
            HelpScreenUI help = Child(popups, "HelpScreenUI", typeof(HelpScreenUI)).GetComponent<HelpScreenUI>();
            GameObject helpContent = HelpScreenContent();
            // The content is built parentless and only reparented here. Without this step it would
            // stay a separate root object.
            helpContent.transform.SetParent(help.transform);
            help.content = helpContent.GetComponent<HelpScreenUIContent>();
            // The help button is added to the popup canvas's setting plane. No fields are set on
            // it here.
            Child(popups.GetComponent<PopupCanvas>().settingPlane.gameObject, "Help", typeof(Image), typeof(Button), typeof(HelpScreenUIButton));

            HowToPlayHelp howTo = popups.GetComponentInChildren<HowToPlayHelp>(true);
            // The bird help object carries an ImageBlinker and a BirdHelp together, and BirdHelp
            // is then pointed at the blinker on that same object.
            howTo.birdHelp = Child(howTo.myTweener.gameObject, "BirdHelp", typeof(Image), typeof(ImageBlinker), typeof(BirdHelp));
            BirdHelp bird = howTo.birdHelp.GetComponent<BirdHelp>();
            bird.blinker = howTo.birdHelp.GetComponent<ImageBlinker>();
            bird.heading = Label(howTo.birdHelp, "Heading");
            bird.t1 = Label(howTo.birdHelp, "Text1");
            bird.t2 = Label(howTo.birdHelp, "Text2");
            Child(howTo.myTweener.gameObject, "Close", typeof(Button)).GetComponent<Button>().onClick.AddListener(howTo.Close);
        }

        // boosts: the pre-level boost choice in the map's play dialog (scene 4).
        static void BuildPreLevelBoosts()
        {
            // FindObjectOfType returns null when no active LevelSelectController exists, so this
            // needs the map scene to be loaded with one present.
            GameObject dialog = Object.FindObjectOfType<LevelSelectController>().PlayMenuUI.gameObject;
            GameObject bar = Child(dialog, "PreLevelBoosts");
            // Slots are created in array order, so the bar's children run Arrow, Paint, PlusBalls.
            foreach (BoostType boost in new[] { BoostType.Arrow, BoostType.Paint, BoostType.PlusBalls })
                BoostSlot(bar, boost);
        }

        // boosts: the in-game boost bar (bomb, magic, fireball, snake: the order of the tutorials' booster
        // slots) and the how-to-play button of the pause menu (scene 5).
        static void BuildBoostBar()
        {
            GameSceneController menus = Object.FindObjectOfType<GameSceneController>();
            GameObject bar = Child(menus.gameObject, "BoostBar", typeof(CanvasGroup));
            // The bar's CanvasGroup is handed to the scene controller by field name, so the whole
            // bar can be driven as one group.
            Set(menus, "boostGroup", bar.GetComponent<CanvasGroup>());
            foreach (BoostType boost in new[] { BoostType.Bomb, BoostType.Magic, BoostType.Fireball, BoostType.Snake })
                BoostSlot(bar, boost);
            // The pause menu's help button carries HowToPlayHelpButton, with nothing else wired on
            // it here.
            Child(menus.PauseMenu, "Help", typeof(Image), typeof(Button), typeof(HowToPlayHelpButton));
        }

        // A boost slot: its background, the button with the boost's icon, the lock shown first while locked.
        static BoostButton BoostSlot(GameObject bar, BoostType boost)
        {
            // The slot is named after the enum member, for example BoostType.Bomb gives a child
            // called "Bomb".
            GameObject slot = Child(bar, boost.ToString(), typeof(Image));
            GameObject go = Child(slot, "Button", typeof(Image), typeof(Button));
            Child(go, "Lock", typeof(Image));
            // BoostButton is added after the Image, Button and Lock children already exist on the
            // object.
            BoostButton button = go.AddComponent<BoostButton>();
            button.myBoost = boost;
            button.counterObj = Child(go, "Counter", typeof(Image));
            button.counterText = Label(button.counterObj, "Count");
            G2UText unlockLevel = Child(go, "UnlockLevel", typeof(Text), typeof(G2UText)).GetComponent<G2UText>();
            // The row id is stored exactly as given. The field it lands in is set by name on the
            // button.
            unlockLevel.rowId = "ID_UNLOCK_TEXT";
            Set(button, "appendUnlockLevel", unlockLevel);
            return button;
        }

        // The help screen's content: its plane and the list of boosts and bubbles.
        static GameObject HelpScreenContent()
        {
            // Root object with no parent. The caller decides where it goes: BuildBoostPopups
            // reparents it, while the registered factory returns it as is.
            GameObject root = new GameObject("HelpScreenContent");
            HelpScreenUIContent content = root.AddComponent<HelpScreenUIContent>();
            GameObject plane = Child(root, "Plane", typeof(PlaneTweener));
            content.myTweener = plane.GetComponent<PlaneTweener>();
            ScrollableItemsManager list = Child(plane, "List", typeof(ScrollRect), typeof(ScrollableItemsManager)).GetComponent<ScrollableItemsManager>();
            content.manager = list;
            // The list's scrolled content, header template and item template are all direct
            // children of the list object.
            list.content = Child(list.gameObject, "Content").transform;
            list.headerTemplate = Child(list.gameObject, "Header", typeof(Text), typeof(WelrinorText));
            list.itemTemplate = Child(list.gameObject, "Item", typeof(Image));
            // Each copy of the item template carries a Name text and a Text text.
            Child(list.itemTemplate, "Name", typeof(Text), typeof(WelrinorText));
            Child(list.itemTemplate, "Text", typeof(Text), typeof(WelrinorText));
            Child(plane, "Close", typeof(Button)).GetComponent<Button>().onClick.AddListener(content.Close);
            return root;
        }

        /// <summary>
        /// Registers the help screen, the level's new-ball helper and eight tutorial pages with
        /// EngineHost. Nothing is built until a factory is invoked.
        /// </summary>
        static void RegisterBoostPrefabs()
        {
            EngineHost.AddPrefab("HelpScreenContent", HelpScreenContent);
            // The level's help, spawned by the game at level start: the new-ball card and the tutorials' holder,
            // whose OK button becomes active once a tutorial may be closed.
            EngineHost.AddPrefab("NewBallHelper", () =>
            {
                GameObject root = new GameObject("NewBallHelper");
                NewBallHelper helper = root.AddComponent<NewBallHelper>();
                GameObject card = Child(root, "Content", typeof(PlaneTweener));
                helper.content = card.GetComponent<PlaneTweener>();
                helper.icon = Child(card, "Icon", typeof(Image)).GetComponent<Image>();
                helper.title = Child(card, "Title", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
                helper.description = Child(card, "Description", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
                Child(card, "Close", typeof(Button)).GetComponent<Button>().onClick.AddListener(helper.Close);
                helper.tutorialParent = Child(root, "Tutorials", typeof(Image), typeof(Button));
                // The tutorials' holder starts with its Button not interactable.
                helper.tutorialParent.GetComponent<Button>().interactable = false;
                TutorialButtonHandler ok = Child(helper.tutorialParent, "Ok", typeof(Image), typeof(TutorialButtonHandler)).GetComponent<TutorialButtonHandler>();
                // The odd field name canCnangeText is the one the component declares. Setting it
                // to true lets the OK button's TextMeshPro label be changed.
                ok.canCnangeText = true;
                ok.OkText = Child(ok.gameObject, "Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
                return root;
            });
            // Four tutorials with no boost (aim, birds, swap, rebound) get a highlight without a
            // button. The four boost tutorials pass their BoostType.
            Tutorial(NewBallHelper.PrefabNames.AIM, BoostType.None);
            Tutorial(NewBallHelper.PrefabNames.BIRDS, BoostType.None);
            Tutorial(NewBallHelper.PrefabNames.SWAP, BoostType.None);
            Tutorial(NewBallHelper.PrefabNames.Rebound, BoostType.None);
            Tutorial(NewBallHelper.PrefabNames.BOMB, BoostType.Bomb);
            Tutorial(NewBallHelper.PrefabNames.MAGIC, BoostType.Magic);
            Tutorial(NewBallHelper.PrefabNames.FIREBALL, BoostType.Fireball);
            Tutorial(NewBallHelper.PrefabNames.SNAKE, BoostType.Snake);
        }

        // A tutorial page: its animation (on once shown), the highlight moved onto the booster slot (a
        // boost's tutorial lets the player tap that boost there) and the close button bound after a delay.
        static void Tutorial(string path, BoostType boost)
        {
            // Both path and boost are captured by the lambda, so each registered factory keeps the
            // values it was registered with.
            EngineHost.AddPrefab(path, () =>
            {
                // The object's name is the last segment of the path. For a hypothetical "A/B",
                // LastIndexOf gives 1 and the name is "B". A path with no '/' gives −1 + 1 = 0, so
                // the whole path is used.
                GameObject root = new GameObject(path.Substring(path.LastIndexOf('/') + 1), typeof(PlaneTweener), typeof(Animator));
                root.GetComponent<Animator>().enabled = false;
                GameObject highlight = Child(root, "Highlight", typeof(Image));
                // Only a boost tutorial makes its highlight tappable, adding a Button and a
                // TutorialBoostButton that is given the boost by field name.
                if (boost != BoostType.None)
                {
                    highlight.AddComponent<Button>();
                    Set(highlight.AddComponent<TutorialBoostButton>(), "myBoost", boost);
                }
                GameObject close = Child(root, "Close", typeof(Image), typeof(Button), typeof(WelrinorButtonInteractable));
                // The binder sits on the root and receives the close object's
                // WelrinorButtonInteractable by field name.
                Set(root.AddComponent<ButtonEventBinder>(), "button", close.GetComponent<WelrinorButtonInteractable>());
                return root;
            });
        }
    }
}
