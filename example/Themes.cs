using System;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        // themes: the theme gallery inside the popup canvas's ThemeUI and CharactersUI (scene 1).
        static void BuildThemeGallery(GameObject popups)
        {
            // GetComponentInChildren skips inactive objects by default. ThemeUI, and CharactersUI
            // below, must sit on active objects under popups, or null comes back. themePlane must
            // already be assigned.
            ThemeUI ui = popups.GetComponentInChildren<ThemeUI>();
            GameObject plane = ui.themePlane.gameObject;
            ui.tabText = Label(plane, "TabTitle");
            ui.nameText = Label(plane, "Name");
            ui.lockDesc = Label(plane, "LockDescription");
            ui.lockObj = Child(plane, "Locked");
            ui.lockedImg = Child(plane, "LockedIcon", typeof(Image)).GetComponent<Image>();
            ui.unlockImg = Child(plane, "UnlockFill", typeof(Image)).GetComponent<Image>();
            ui.selectedObj = Child(plane, "Selected");
            ui.selectObj = Child(plane, "Select", typeof(Button));
            ui.selectObj.GetComponent<Button>().onClick.AddListener(ui.SelectClicked);
            Child(plane, "Next", typeof(Button)).GetComponent<Button>().onClick.AddListener(ui.Next);
            Child(plane, "Prev", typeof(Button)).GetComponent<Button>().onClick.AddListener(ui.Prev);
            Child(plane, "Close", typeof(Button)).GetComponent<Button>().onClick.AddListener(ui.Close);
            foreach (ThemeUI.TabType tab in new[] { ThemeUI.TabType.CHARACTER, ThemeUI.TabType.BABY_BIRD, ThemeUI.TabType.DRAGON, ThemeUI.TabType.ANIMALS })
            {
                // The object name is "Tab" plus the enum's ToString, for example "TabCHARACTER".
                TabButton button = Child(plane, "Tab" + tab, typeof(Image), typeof(Button), typeof(TabButton)).GetComponent<TabButton>();
                button.me = tab;
                button.manager = ui;
            }
            GameObject view = Child(plane, "CharacterView", typeof(TweenMe));
            Set(ui, "skeletonGraphicsAnim", Child(view, "Skeleton", typeof(SkeletonGraphic)).GetComponent<SkeletonGraphic>());
            Set(ui, "randomChar", Child(plane, "RandomCharacter", typeof(RandomCharacterThemeDisplay)).GetComponent<RandomCharacterThemeDisplay>());
            ui.characterLockedIcon = Art(new ThemeUI.CharacterLockedIcons(), "Locked");
            ui.characterUnlockedIcon = Art(new ThemeUI.CharacterLockedIcons(), "Unlocked");

            // The previews, each loading its Spine model from CharacterUI/ on first show (their model slot starts empty).
            CharactersUI previews = popups.GetComponentInChildren<CharactersUI>();
            GameObject box = previews.gameObject;
            previews.randomChar = Child(box, "RandomCharacter", typeof(RandomCharacterThemeDisplay)).GetComponent<RandomCharacterThemeDisplay>();
            // Only CharacterTheme values whose names start with "PlrChar" get a preview item.
            foreach (CharacterTheme t in Enum.GetValues(typeof(CharacterTheme)))
                if (t.ToString().StartsWith("PlrChar"))
                {
                    CharacterThemeDisplayItem item = Child(box, t.ToString(), typeof(TweenMeNonUI), typeof(CharacterThemeDisplayItem)).GetComponent<CharacterThemeDisplayItem>();
                    item.me = t;
                    item.item = Missing<SkeletonAnimation>();
                }
            foreach (EnemyTheme t in new[] { EnemyTheme.Random, EnemyTheme.Minion_First, EnemyTheme.Minion_Second, EnemyTheme.Minion_Third, EnemyTheme.MiniBoss, EnemyTheme.Boss })
            {
                DragonThemeDisplayItem item = Child(box, t.ToString(), typeof(DragonThemeDisplayItem)).GetComponent<DragonThemeDisplayItem>();
                item.me = t;
                item.item = Missing<SkeletonAnimation>();
            }
            // The baby birds: the six coloured ones and the two attacking ones of the dragon levels.
            foreach (RescueBirdTheme t in FlyAwayBirds.Concat(new[] { RescueBirdTheme.Attacking_Bird_First, RescueBirdTheme.Attacking_Bird_Second_obsolete }))
                Child(box, t.ToString(), typeof(Animator), typeof(BabyBirdThemeDisplayItem)).GetComponent<BabyBirdThemeDisplayItem>().me = t;
            // Every Animals value except None gets an item.
            foreach (Animals t in Enum.GetValues(typeof(Animals)))
                if (t != Animals.None)
                    Child(box, t.ToString(), typeof(AnimalItem)).GetComponent<AnimalItem>().me = t;
        }

        // themes: the map's theme button opening the gallery, showing the chosen character's icon (scene 4).
        static void BuildThemeButton()
        {
            GameObject button = new GameObject("ThemeButton", typeof(Image), typeof(Button), typeof(ThemeButton));
            Child(button, "CharacterIcon", typeof(Image), typeof(CharacterThemeIcon));
        }

        // themes: the language entry of the settings plane (scene 1): its button and the current language.
        static void BuildLanguageSettings(GameObject settingPlane)
        {
            Child(settingPlane, "Language", typeof(Image), typeof(Button), typeof(LanguageUIButton));
            Child(settingPlane, "CurrentLanguage", typeof(Text), typeof(CurrentLanguage));
        }

        // themes: the theme art of the art registries (scene 2): icons, and skeleton data a theme's value indexes.
        static void SetThemeArt()
        {
            // FindObjectOfType ignores inactive objects and returns null when none is found. An
            // active SpriteLoader, and likewise an active SpineLoader, must exist before this
            // runs.
            SpriteLoader sprites = UnityEngine.Object.FindObjectOfType<SpriteLoader>();
            sprites.characterIcon = Art(new SpriteLoader.CharacterIcons(), "Icon");
            sprites.characterCryingIcon = Art(new SpriteLoader.CharacterIcons(), "Crying");
            sprites.dragonIcon = Art(new SpriteLoader.EnemyIcons(), "Icon");
            sprites.babyBirdIcon = Art(new SpriteLoader.RescueBirdsIcons(), "Icon");
            sprites.animalIcon = Art(new SpriteLoader.AnimalIcons(), "Icon");
            // An existing OtherSprites is kept, and only its santa sprite is replaced.
            if (sprites.others == null) sprites.others = new SpriteLoader.OtherSprites();
            sprites.others.santa = new Sprite { name = "Santa" };
            SpineLoader spines = UnityEngine.Object.FindObjectOfType<SpineLoader>();
            Set(spines, "playableCharacterDataPath", Names(typeof(CharacterTheme)));
            // Each data array has the same length as its path array, so a theme with value v is
            // found at index v - 1 in both.
            Set(spines, "playableCharacterData", new SkeletonDataAsset[Names(typeof(CharacterTheme)).Length]);
            Set(spines, "enemyCharacterDataPath", Names(typeof(EnemyTheme)));
            Set(spines, "enemyCharacterData", new SkeletonDataAsset[Names(typeof(EnemyTheme)).Length]);
            // One named SkeletonDataAsset is created per slot of Names, in the same order.
            Set(spines, "rescuableAnimalsData", Skeletons(typeof(RescueBirdTheme)));
            Set(spines, "backgroundAnimalData", Skeletons(typeof(Animals)));
        }

        // themes: localized labels of the home screen.
        static void BuildLocalizedLabels()
        {
            GameObject labels = new GameObject("HomeLabels", typeof(Canvas));
            G2UText play = Child(labels, "PlayLabel", typeof(Text), typeof(G2UText)).GetComponent<G2UText>();
            play.rowId = "ID_PLAY";
            MultiTagG2UText tags = Child(labels, "MusicSound", typeof(Text), typeof(MultiTagG2UText)).GetComponent<MultiTagG2UText>();
            Set(tags, "rowIds", new[] { "ID_MUSIC", "ID_SOUND" });
            Set(tags, "semiColon", true);
            Child(labels, "Logo", typeof(Image), typeof(ImageLocalization)).GetComponent<ImageLocalization>().nonEnglish = new Sprite { name = "LogoNonEnglish" };
            Child(labels, "Title", typeof(TextMeshProUGUI), typeof(UnicodeManualText), typeof(UnicodeFontColorController));
            // The title's colours in each font (inspector values).
            Set(labels.transform.Find("Title").GetComponent<UnicodeFontColorController>(), "normalColor", Color.white);
            Set(labels.transform.Find("Title").GetComponent<UnicodeFontColorController>(), "unicodeColor", Color.blue);
            Child(labels, "EnglishBanner", typeof(EnglishOnly));
            Child(labels, "TranslatedBanner", typeof(NonEnglishOnly));
        }

        // themes: the prefabs that the gallery previews and the level's character spawners load by theme name.
        static void RegisterThemePrefabs()
        {
            // The foreach variable is fresh on each pass, so each lambda below captures its own
            // theme name rather than the last one.
            foreach (string n in Enum.GetNames(typeof(CharacterTheme)))
            {
                // Every theme gets two keys, "CharacterUI/Players/<name>" for the gallery preview
                // and "Players/<name>" for the level.
                EngineHost.AddPrefab("CharacterUI/Players/" + n, () => new GameObject(n, typeof(SkeletonAnimation)));
                EngineHost.AddPrefab("Players/" + n, () =>
                {
                    // level: the character's body skeleton and its throwing hand's own skeleton.
                    GameObject player = new GameObject(n, typeof(SkeletonAnimation), typeof(CharacterItem));
                    player.GetComponent<CharacterItem>().spineAnimator = player.GetComponent<SkeletonAnimation>();
                    player.GetComponent<CharacterItem>().handSpineAnimator = Child(player, "Hand", typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>();
                    return player;
                });
            }
            foreach (string n in Enum.GetNames(typeof(EnemyTheme)))
            {
                EngineHost.AddPrefab("CharacterUI/Enemies/" + n, () => new GameObject(n, typeof(SkeletonAnimation)));
                EngineHost.AddPrefab("Enemies/" + n, () =>
                {
                    // level: the enemy knows its theme and plays its clips at normal speed.
                    GameObject enemy = new GameObject(n, typeof(SkeletonAnimation), typeof(WelrinorAudioSource), typeof(DragonItem));
                    DragonItem item = enemy.GetComponent<DragonItem>();
                    // n comes from Enum.GetNames of the same enum, so this Parse cannot fail.
                    item.me = (EnemyTheme)Enum.Parse(typeof(EnemyTheme), n);
                    item.idleTimeScale = item.hitTimeScale = item.sadTimeScale = item.happyTimeScale = 1f;
                    enemy.GetComponent<WelrinorAudioSource>().binding = WelrinorAudioSource.SettingBinding.SOUND;
                    return enemy;
                });
            }
            EngineHost.AddPrefab("LanguageUIContent", () =>
            {
                GameObject root = new GameObject("LanguageUIContent", typeof(PlaneTweener), typeof(LanguageUIContent));
                LanguageUIContent content = root.GetComponent<LanguageUIContent>();
                content.parent = Child(root, "List").transform;
                content.buttonPrefab = Child(root, "LanguageButton", typeof(Image), typeof(Button), typeof(LanguageButton)).GetComponent<LanguageButton>();
                content.buttonPrefab.displayText = Label(content.buttonPrefab.gameObject, "Label");
                return root;
            });
        }

        static WelrinorText Label(GameObject parent, string name)
        {
            return Child(parent, name, typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
        }

        // Every Sprite field of an inspector icon set gets a blank sprite named after it.
        static T Art<T>(T icons, string kind)
        {
            // Only public fields are filled. A Sprite field named "Boss" with kind "Icon" gets a
            // sprite named "Icon_Boss".
            foreach (FieldInfo f in typeof(T).GetFields())
                if (f.FieldType == typeof(Sprite)) f.SetValue(icons, new Sprite { name = kind + "_" + f.Name });
            return icons;
        }

        // The names of an enum's values 1..max, at index value - 1.
        static string[] Names(Type theme)
        {
            int max = 0;
            // Each value is unboxed to int, so the enum's underlying type must be int or the cast
            // throws.
            foreach (int v in Enum.GetValues(theme)) max = Math.Max(max, v);
            string[] names = new string[max];
            // Enum.GetName returns null for a value that has no name, so gaps leave null entries.
            // When several names share a value, only one of them is returned.
            for (int v = 1; v <= max; v++) names[v - 1] = Enum.GetName(theme, v);
            return names;
        }

        static SkeletonDataAsset[] Skeletons(Type theme)
        {
            string[] names = Names(theme);
            SkeletonDataAsset[] data = new SkeletonDataAsset[names.Length];
            for (int i = 0; i < names.Length; i++) data[i] = new SkeletonDataAsset { name = names[i] };
            return data;
        }
    }
}
