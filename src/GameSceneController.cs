/*
 * Drives the gameplay scene's menus. It handles the pause toggle, restart and quit with a
 * confirmation dialog, win-screen navigation back to the map, and the boost bar. Pause state lives
 * in GameplayController. Leaving for the map always clears the static level flags and the selected
 * booster before the loading effect starts.
 */
using System;
using DG.Tweening;
using Google2u;
using Welrinor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;

public class GameSceneController : MonoBehaviour
{
    public Sprite exitDialogSprite;
    public GameObject PauseMenu;
    public GameObject WinMenu;
    public GameObject ContinueMenu;
    public GameObject LoseMenu;
    public UnityEngine.UI.Button pauseButton;
    public CanvasGroup BottomBarGroup;
    public GameObject lifeUI;

    [SerializeField]
    private CanvasGroup boostGroup;

    void OnEnable()
    {
        // Runs on every enable, not only the first.
        ContinueMenu.GetComponent<ContinueUI>().LevelStarted();
    }

    private void TogglePauseButtonState(bool val)
    {
        // This disables the Button component itself, unlike TogglePauseButtonInt, which only
        // changes interactable.
        pauseButton.enabled = val;
    }

    public void TogglePauseButtonInt(bool val)
    {
        pauseButton.interactable = val;
    }

    public void PauseGame()
    {
        // On unpause, gamePaused stays true and the button stays off until the menu's close tween
        // calls back.
        if (GameplayController.Instance.gamePaused)
        {
            PauseMenu.GetComponent<TweenMe>().Close(() =>
            {
                PauseMenu.gameObject.SetActive(false);
                GameplayController.Instance.gamePaused = false;
                TogglePauseButtonState(true);
            });
        }
        else
        {
            GameplayController.Instance.gamePaused = true;
            PauseMenu.gameObject.SetActive(true);
            TogglePauseButtonState(false);
        }
    }

    public void RestartLevelForBabyWitch()
    {
        // Reloads the game scene without clearing UsingLevelUp or IsSecondWitchAttack, so they
        // carry into the retry.
        SceneManager.LoadSceneAsync(Constants.Levels.GAME);
    }

    public void QuitAndRestartGameUsingLife()
    {
        ShowQuitDialog(RestartGameUsingLife,true);
    }

    public void QuitAndGoHome()
    {
        ShowQuitDialog(GoToHomeScene);
    }

    public void RestartGameUsingLife()
    {
        // With lives, one is spent and the flags are cleared before the reload. With none, the
        // life shop opens instead.
        if (ItemManager.Lifes > 0)
        {
            ItemManager.Instance.SpendLife(1);
            LevelSelectController.UsingLevelUp = false;
            LevelSelectController.IsSecondWitchAttack = false;
            SceneManager.LoadSceneAsync(Constants.Levels.GAME);
        }
        else
        {
            PopupCanvas.Instance.Show(PopupCanvas.PopupType.LIFE_SHOP, "");
        }
    }

    public void CloseWinMenu()
    {
        GoToHomeScene();
    }

    public void NextLevel()
    {
        if (GameplayController.HasInstance && GameplayController.Instance.CanPlayNextLevel)
        {
            // The play dialog for the next level is requested before the scene change.
            // GoToHomeScene runs whether or not it was shown.
            LevelSelectController.ShowPlayDialog(GlobalData.GetCurrentLevel()+1);
        }
        GoToHomeScene();
    }

    public void GoToHomeScene()
    {
        BranchPairSetup.ResetAllValue();
        BoostManager.Instance.ClearSelectedBooster();
        WelrinorLoading.Instance.ShowLevelLoadingEffect(Constants.Levels.MAP);
    }

    void OnDestroy()
    {
        if (WelrinorIosRecorder.HasInstance)
        {
            WelrinorIosRecorder.Instance.StopRec();
        }
    }

    private void ShowQuitDialog(Action onQuit, bool isRestarting = false)
    {
        // Players with infinite lives skip the confirmation.
        if (ItemManager.Instance.HasInfiniteLife)
        {
            onQuit();
            return;
        }
        string yes = TextStrings.Get(Localization.rowIds.ID_YES);
        var dialogDesc = isRestarting ? TextStrings.Get(Localization.rowIds.ID_LEVEL_RESTART_DESC) : TextStrings.Get(Localization.rowIds.ID_LEVEL_QUIT_DESC);
        string dialogTitle = isRestarting ? TextStrings.Get(Localization.rowIds.ID_RESTART) : TextStrings.Get(Localization.rowIds.ID_QUIT_LEVEL);
        string[] buttonTexts =
        {
            yes,
            TextStrings.Get(Localization.rowIds.ID_NO)
        };

        var dialog = WelrinorDialog.Instance.ShowQuitDialog(dialogDesc, dialogTitle, buttonTexts, true, exitDialogSprite, TweenMe.ShowEffect.FromBottom);
        // The dialog is shared, so handlers from earlier uses are cleared first; only this onQuit
        // responds.
        dialog.Closed = null;
        dialog.Closed += buttonText =>
        {
            // Matches by the localized label text of the pressed button.
            if (buttonText == yes)
            {
                onQuit();
            }
        };
    }

    public void SetActiveBoostBar(bool enable)
    {
        boostGroup.interactable = enable;
    }

    public Vector2 UnlockedBoosterPosition(int boostIndex, Transform darkBGParent)
    {
        // The index selects a direct child of the boost group; the result is that child's world x
        // and y.
        var boost = boostGroup.transform.GetChild(boostIndex);
        return new Vector2(boost.position.x, boost.position.y);
    }
}
