using System;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        // level: the level's gameplay objects of scene 5: score board, anim reporter, the character, enemy and
        // baby bird spawners, the Level-Up button, text effects, bomb radius markers and bubble bursts.
        static void BuildGameplay()
        {
            GameplayController controller = UnityEngine.Object.FindObjectOfType<GameplayController>();
            GameSceneController menus = UnityEngine.Object.FindObjectOfType<GameSceneController>();
            GameObject hud = new GameObject("GameplayHud", typeof(Canvas), typeof(GUIAnimSystem));

            GameplayScoreBoard board = Child(hud, "ScoreBoard", typeof(GameplayScoreBoard)).GetComponent<GameplayScoreBoard>();
            board.StarTargetFlags = new GameObject[3];
            for (int i = 0; i < 3; i++) board.StarTargetFlags[i] = Child(board.gameObject, "StarFlag" + (i + 1), typeof(Image), typeof(Animation));
            board.fillStar = new Sprite { name = "FillStar" };
            board.emptyStar = new Sprite { name = "EmptyStar" };
            board.scoreText = Label(board.gameObject, "Score");
            controller.scoreBoard = board;

            new GameObject("GameplayAnimReporter", typeof(GameplayAnimReporter));

            // One spawner a playable character and a level enemy; the baby bird faces and the bird template stay off.
            GameObject stage = new GameObject("LevelCharacterManager");
            foreach (CharacterTheme t in Enum.GetValues(typeof(CharacterTheme)))
                if (t.ToString().StartsWith("PlrChar"))
                {
                    CharacterItemSpawner spawner = Child(stage, t.ToString(), typeof(CharacterItemSpawner)).GetComponent<CharacterItemSpawner>();
                    spawner.me = t;
                    spawner.item = Missing<CharacterItem>(); // loads Players/<theme> on the first Spawn
                }
            foreach (EnemyTheme t in new[] { EnemyTheme.Minion_First, EnemyTheme.Minion_Second, EnemyTheme.Minion_Third, EnemyTheme.MiniBoss, EnemyTheme.Boss, EnemyTheme.FirstWitch, EnemyTheme.SecondWitch })
            {
                DragonItemSpawner spawner = Child(stage, t.ToString(), typeof(DragonItemSpawner)).GetComponent<DragonItemSpawner>();
                spawner.me = t;
                spawner.item = Missing<DragonItem>();
                spawner.dragonPath = new Transform[3];
                for (int i = 0; i < 3; i++)
                {
                    spawner.dragonPath[i] = Child(spawner.gameObject, "Path" + i).transform;
                    spawner.dragonPath[i].position = new Vector3(i - 1, 4, 0);
                }
            }
            foreach (RescueBirdTheme t in Enum.GetValues(typeof(RescueBirdTheme)))
            {
                if (t == RescueBirdTheme.None) continue;
                GameObject face = Child(stage, "Face" + t, typeof(SkeletonAnimation), typeof(BabyBirdItem));
                face.GetComponent<BabyBirdItem>().me = t;
                face.GetComponent<BabyBirdItem>().flyAwayBird = Array.IndexOf(FlyAwayBirds, t) >= 0;
                face.SetActive(false);
            }
            GameObject bird = Child(stage, "BabyBird", typeof(WelrinorAudioSource), typeof(BabyBirdController));
            BabyBirdController birdTemplate = bird.GetComponent<BabyBirdController>();
            bird.GetComponent<WelrinorAudioSource>().binding = WelrinorAudioSource.SettingBinding.SOUND;
            birdTemplate.audioSource = bird.GetComponent<WelrinorAudioSource>();
            Set(birdTemplate, "spineAnimation", Missing<SkeletonAnimation>()); // the bird's face, given at level start
            GameObject landing = Child(hud, "LandingArea", typeof(Image));
            landing.transform.position = new Vector3(0, -3, 0);
            landing.GetComponent<RectTransform>().sizeDelta = new Vector2(4, 1);
            birdTemplate.landingAreas = new[] { landing.GetComponent<Image>() };
            birdTemplate.flyAwayBirdScreenOutPoint = new[] { Child(hud, "ScreenOutLeft").transform, Child(hud, "ScreenOutRight").transform };
            Set(birdTemplate, "bottom_left", new Vector2(-2, -4));
            Set(birdTemplate, "top_right", new Vector2(2, -3));
            bird.SetActive(false);
            LevelCharacterManager manager = stage.AddComponent<LevelCharacterManager>();
            manager.babyBirdPrefab = birdTemplate;
            // Its picks start empty (it makes them at Awake).
            manager.selectedCharacter = Missing<CharacterItem>();
            manager.selectedDragon = Missing<DragonItem>();
            manager.selectedBabyBird = Missing<BabyBirdItem>();

            // The Level-Up boost: its icon is the button, shown by LevelUpBoostVisibility.
            GameObject levelUp = Child(hud, "LevelUpBoost", typeof(WelrinorAudioSource), typeof(LevelUpBoostVisibility));
            LevelUpBoostVisibility visibility = levelUp.GetComponent<LevelUpBoostVisibility>();
            Set(visibility, "audioSource", levelUp.GetComponent<WelrinorAudioSource>());
            levelUp.GetComponent<WelrinorAudioSource>().binding = WelrinorAudioSource.SettingBinding.SOUND;
            visibility.content = Child(levelUp, "Content", typeof(TweenMe)).GetComponent<TweenMe>();
            Set(visibility, "levelUpImg", Child(levelUp, "LevelUpIcon", typeof(Image), typeof(Animator), typeof(Button), typeof(LevelUpButton)).GetComponent<Image>());
            Set(visibility, "buttonImage", Child(levelUp, "ButtonImage", typeof(Image)).GetComponent<Image>());

            TextEffects texts = Child(hud, "TextEffects", typeof(TextEffects)).GetComponent<TextEffects>();
            texts.gameOver = Child(texts.gameObject, "GameOver");
            texts.win = Child(texts.gameObject, "Win");
            texts.combo = Child(texts.gameObject, "Combo", typeof(GEAnim)).GetComponent<GEAnim>();
            texts.comboText = Child(texts.combo.gameObject, "ComboText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            texts.comboCountText = Child(texts.combo.gameObject, "ComboCount", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            foreach (GameObject g in new[] { texts.gameOver, texts.win, texts.combo.gameObject }) g.SetActive(false);

            // The bomb's blast markers: the centre and its six neighbours, each with its overlay sprite.
            GameObject radius = new GameObject("BombRadius", typeof(BombRadius));
            Bubble none = Missing<Bubble>(); // no bubble under a marker yet
            for (int i = 0; i < 7; i++)
            {
                GameObject marker = Child(radius, "BombRadii" + i, typeof(BombRadii));
                marker.GetComponent<BombRadii>().overLappedBubble = none;
                if (i > 0) marker.transform.localPosition = new Vector3((float)Math.Cos(i * Math.PI / 3), (float)Math.Sin(i * Math.PI / 3), 0) * Bubble.BUBBLE_RADIUS * 2;
                Child(marker, "Overlay", typeof(SpriteRenderer));
            }

            // Bubble bursts: pooled templates that stay off until spawned, one colour and gradient a bubble colour.
            BubblePfxSpawner pfx = new GameObject("BubblePfxSpawner", typeof(BubblePfxSpawner)).GetComponent<BubblePfxSpawner>();
            GameObject burst = Child(pfx.gameObject, "BubbleBurst", typeof(ParticleSystem));
            GameObject bombBurst = Child(pfx.gameObject, "BombBurst", typeof(ParticleSystem));
            burst.SetActive(false);
            bombBurst.SetActive(false);
            Set(pfx, "bubbleBurstParticle", burst);
            Set(pfx, "bombBurstParticle", bombBurst);
            Set(pfx, "bubbleBurstColors", new[] { new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0, 0, 1, 1), new Color(1, 1, 0, 1), new Color(1, 0, 1, 1), new Color(0, 1, 1, 1) });
            Set(pfx, "bubbleBurstGradient", new[] { new Gradient(), new Gradient(), new Gradient(), new Gradient(), new Gradient(), new Gradient() });

            // Time stops while the pause menu is up; board touch stays off while the continue offer is up.
            menus.PauseMenu.AddComponent<StopTime>();
            menus.ContinueMenu.AddComponent<DisableGameTouch>();
            WelrinorAudioSource ticking = Child(hud, "ContinueTimerSound", typeof(WelrinorAudioSource)).GetComponent<WelrinorAudioSource>();
            ticking.binding = WelrinorAudioSource.SettingBinding.SOUND;
            Set(menus.ContinueMenu.GetComponent<ContinueUI>(), "audioSource", ticking);
            menus.ContinueMenu.GetComponent<ContinueUI>().textEffects = texts;
        }

        // The six coloured birds, which fly away when freed.
        static readonly RescueBirdTheme[] FlyAwayBirds = { RescueBirdTheme.FlyAway_Bird_Pink, RescueBirdTheme.FlyAway_Bird_Green, RescueBirdTheme.FlyAway_Bird_Yellow,
            RescueBirdTheme.FlyAway_Bird_Purple, RescueBirdTheme.FlyAway_Bird_Blue, RescueBirdTheme.FlyAway_Bird_Red };

        // An empty reference slot (the spawners load their item on the first Spawn): a destroyed object reads as
        // null to the game and is not filled by the layout loader.
        static T Missing<T>() where T : Component
        {
            GameObject g = new GameObject("Missing", typeof(T));
            T c = g.GetComponent<T>();
            UnityEngine.Object.DestroyImmediate(g);
            return c;
        }
    }
}
