/*
 * Builds the game scene's menus, boost bar, level theme and gameplay, in that order.
 * BuildGameMenus makes the GameCanvas with a GameSceneController whose pause, win, continue and
 * lose menus are children wired to its own methods and then deactivated, plus a GameplayController
 * that points back at it and holds two bubbles at fixed positions. BuildLevelTheme gives a
 * LevelThemeManager a top background and two wall SpriteRenderers.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildGame()
        {
            BuildGameMenus();
            BuildBoostBar(); // boosts
            BuildLevelTheme();
            BuildGameplay(); // level
        }

        // map: the board's top background and side walls, themed by the level's region.
        static void BuildLevelTheme()
        {
            GameObject board = new GameObject("LevelTheme", typeof(LevelThemeManager));
            LevelThemeManager theme = board.GetComponent<LevelThemeManager>();
            theme.topBg = Child(board, "TopBg", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            // walls lists LeftWall first and RightWall second.
            theme.walls = new[] { Child(board, "LeftWall", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(), Child(board, "RightWall", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() };
        }

        // nav: the game canvas: GameSceneController with its pause button and pause, continue, win and lose menus
        // (buttons wired as the inspector would), and the GameplayController it drives.
        static void BuildGameMenus()
        {
            GameObject canvas = new GameObject("GameCanvas", typeof(Canvas));
            GameSceneController menus = canvas.AddComponent<GameSceneController>();
            menus.pauseButton = Child(canvas, "PauseButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            menus.pauseButton.onClick.AddListener(menus.PauseGame);
            menus.PauseMenu = Child(canvas, "PauseMenu", typeof(TweenMe));
            // Resume is wired to PauseGame, the same method the pause button calls.
            Child(menus.PauseMenu, "Resume", typeof(Button)).GetComponent<Button>().onClick.AddListener(menus.PauseGame);
            // Restart from the pause menu calls QuitAndRestartGameUsingLife, while Retry on the
            // lose menu calls RestartGameUsingLife.
            Child(menus.PauseMenu, "Restart", typeof(Button)).GetComponent<Button>().onClick.AddListener(menus.QuitAndRestartGameUsingLife);
            Child(menus.PauseMenu, "Quit", typeof(Button)).GetComponent<Button>().onClick.AddListener(menus.QuitAndGoHome);
            menus.WinMenu = Child(canvas, "WinMenu", typeof(TweenMe));
            Child(menus.WinMenu, "Close", typeof(Button)).GetComponent<Button>().onClick.AddListener(menus.CloseWinMenu);
            Child(menus.WinMenu, "Next", typeof(Button)).GetComponent<Button>().onClick.AddListener(menus.NextLevel);
            // Only the continue menu carries PlaneTweener and ContinueUI; the other three menus
            // carry just TweenMe.
            menus.ContinueMenu = Child(canvas, "ContinueMenu", typeof(PlaneTweener), typeof(ContinueUI));
            ContinueUI continueUI = menus.ContinueMenu.GetComponent<ContinueUI>();
            continueUI.description = Label(menus.ContinueMenu, "Description");
            // Continue and Close go to ContinueUI's own handlers, not to GameSceneController.
            Child(menus.ContinueMenu, "Continue", typeof(Button)).GetComponent<Button>().onClick.AddListener(continueUI.ContinuePressed);
            Child(menus.ContinueMenu, "Close", typeof(Button)).GetComponent<Button>().onClick.AddListener(continueUI.ClosePressed);
            menus.LoseMenu = Child(canvas, "LoseMenu", typeof(TweenMe));
            Child(menus.LoseMenu, "Retry", typeof(Button)).GetComponent<Button>().onClick.AddListener(menus.RestartGameUsingLife);
            // FreeRetry calls RestartLevelForBabyWitch, a different handler from Retry's.
            Child(menus.LoseMenu, "FreeRetry", typeof(Button)).GetComponent<Button>().onClick.AddListener(menus.RestartLevelForBabyWitch);
            Child(menus.LoseMenu, "Home", typeof(Button)).GetComponent<Button>().onClick.AddListener(menus.GoToHomeScene);
            // All four menus are deactivated only after their buttons are wired, so each menu
            // starts hidden.
            foreach (GameObject menu in new[] { menus.PauseMenu, menus.WinMenu, menus.ContinueMenu, menus.LoseMenu }) menu.SetActive(false);
            AppPromoButton(canvas); // social: the cross-promotion button, opening its popup
            // The camera, and the controller with its two bubbles: the loaded one and the waiting one, which a tap swaps in.
            new GameObject("Main Camera", typeof(Camera)).transform.position = new Vector3(0, 0, -10);
            GameplayController controller = new GameObject("GameplayController", typeof(GameplayController)).GetComponent<GameplayController>();
            // This links the controller back to the menu controller built above.
            controller.gameSceneController = menus;
            controller._loadedBubble = Child(controller.gameObject, "LoadedBubble", typeof(SpriteRenderer), typeof(Bubble)).GetComponent<Bubble>();
            controller._loadedBubble.transform.position = new Vector3(0, -4, 0);
            // Only the waiting bubble carries a Collider2D; the loaded bubble has just a
            // SpriteRenderer and a Bubble.
            controller._waitingBubble = Child(controller.gameObject, "WaitingBubble", typeof(SpriteRenderer), typeof(Collider2D), typeof(Bubble)).GetComponent<Bubble>();
            // The waiting bubble sits 1 unit left of and 0.3 units below the loaded one at (0,
            // -4).
            controller._waitingBubble.transform.position = new Vector3(-1, -4.3f, 0);
            // Each bubble's RectTransform is sized to twice BUBBLE_RADIUS on both axes, so a
            // radius r gives a sizeDelta of (2r, 2r).
            foreach (Bubble b in new[] { controller._loadedBubble, controller._waitingBubble })
                b.GetComponent<RectTransform>().sizeDelta = Vector2.one * Bubble.BUBBLE_RADIUS * 2;
        }
    }
}
