using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildMap()
        {
            BuildMapEconomy();
            BuildLevelMap();
            BuildPreLevelBoosts(); // boosts
            BuildThemeButton(); // themes: the map's theme button
            BuildMapShop(); // shop: the map's sale and product buttons
        }

        // The level map: the camera, the map canvas (worlds, level boxes, marker, coming-soon sign),
        // the level select controller with its play dialog, and the total-stars button.
        static void BuildLevelMap()
        {
            new GameObject("Main Camera", typeof(Camera));
            GameObject canvas = new GameObject("MapCanvas", typeof(Canvas));
            MapWorldManager worlds = Child(canvas, "MapWorldManager", typeof(MapWorldManager)).GetComponent<MapWorldManager>();
            GameObject branches = Child(canvas, "BranchPairSetup");
            BranchPairSetup setup = branches.AddComponent<BranchPairSetup>();
            setup.MapAchievementBoxPrefab = Child(branches, "MapAchievementBox", typeof(Animator), typeof(MapAchievementBox));
            Set(setup.MapAchievementBoxPrefab.GetComponent<MapAchievementBox>(), "animator", setup.MapAchievementBoxPrefab.GetComponent<Animator>());
            GameObject marker = Child(canvas, "SquirrelIcon", typeof(MovingQueue));
            ComingSoonButton comingSoon = Child(canvas, "ComingSoon", typeof(Button), typeof(ComingSoonButton)).GetComponent<ComingSoonButton>();

            GameObject select = new GameObject("LevelSelect", typeof(TouchScroller));
            LevelSelectController controller = select.AddComponent<LevelSelectController>();
            controller.MapCanvas = canvas.transform;
            controller.worldManager = worlds;
            controller.branchPairSetup = setup;
            controller.SquirrelIcon = marker;
            controller.comingSoonButton = comingSoon;
            // The play dialog: level, best score, its stars, Play and Close.
            GameObject dialog = Child(select, "PlayDialog", typeof(PlaneTweener));
            controller.PlayMenuUI = dialog.GetComponent<PlaneTweener>();
            controller.LevelText = Child(dialog, "Level", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            controller.highScoreContainer = Child(dialog, "HighScore");
            controller.highScoreText = Child(controller.highScoreContainer, "Score", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            GameObject stars = Child(dialog, "Stars");
            controller.HighestStars = new[] { Child(stars, "Star1"), Child(stars, "Star2"), Child(stars, "Star3") };
            Child(dialog, "Play", typeof(Button)).GetComponent<Button>().onClick.AddListener(controller.PlayGame);
            Child(dialog, "Close", typeof(Button)).GetComponent<Button>().onClick.AddListener(controller.ClosePlayDialog);
            controller.lifeInfo = Child(dialog, "LifeInfo", typeof(TweenMe)).GetComponent<TweenMe>();
            // The heart that flies from the lives counter to the Play button; its child is the burst that starts the level load.
            // The flying copy goes on the map canvas, so it flies (and the level loads) whether or not the dialog is open.
            controller.lifeSpawnerIconParent = canvas.transform;
            GameObject heart = Child(dialog, "LifeIcon", typeof(CanvasGroup), typeof(MoveMeManipulated));
            heart.GetComponent<MoveMeManipulated>().destination = Child(dialog, "PlayTarget").transform;
            heart.GetComponent<MoveMeManipulated>().travelTime = 0.6f;
            Child(heart, "Burst").SetActive(false);
            controller.lifeSpawnerIcon = heart.GetComponent<MoveMeManipulated>();

            GameObject total = Child(canvas, "TotalStars", typeof(Button), typeof(TotalStarButton));
            total.GetComponent<TotalStarButton>().counter = Child(total, "Count", typeof(TMPro.TextMeshProUGUI), typeof(TotalStarsCounter)).GetComponent<TotalStarsCounter>();
        }
    }
}
