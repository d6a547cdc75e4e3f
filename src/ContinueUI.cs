/*
 * Runs the offer to continue a lost level. When enabled, it fills in the description, prices the
 * continue in gems from a cost table indexed by a counter, and starts a countdown whose expiry
 * closes the panel and ends the game. LevelStarted seeds that counter from the current level, so
 * it has to run before the panel is enabled for the price to fit the level. A paid continue grants
 * balls, moves the counter to the next table entry, hides the menu and resumes play. A failed
 * payment stops the countdown and opens the gem shop instead.
 */
using Google2u;
using Welrinor;
using UnityEngine;
using rowIds = Google2u.Localization.rowIds;

public class ContinueUI : MonoBehaviour {
    public CountdownTimer timer;
    public GameSceneController gameSceneController;
    public TMPro.TextMeshProUGUI costText;
    public TextEffects textEffects;
    private int continueCounter;
    public WelrinorText description;

    private GameplayController controller {
        get { return WelrinorSingletonScene<GameplayController>.Instance; }
    }

    /// <summary>
    /// Starts the cost-table index at 0 and adds one for each threshold the current level passes.
    /// For example, level 350 passes 100 and 300 and gives index 2, and any level above 900 gives
    /// 5.
    /// </summary>
    public void LevelStarted() {
            continueCounter = 0;
            if (GlobalData.GetCurrentLevel() > 100) {
                continueCounter += 1;
            }
            if (GlobalData.GetCurrentLevel() > 300) {
                continueCounter += 1;
            }
            
            if (GlobalData.GetCurrentLevel() > 500) {
                continueCounter += 1;
            }

            if (GlobalData.GetCurrentLevel() > 700) {
                continueCounter += 1;
            }

            if (GlobalData.GetCurrentLevel() > 900) {
                continueCounter += 1;
            }
    }

    private void OnEnable() {
        description.Set(TextStrings.GetFmt(rowIds.ID_CONTINUE_DESCRIPTION, (int) CONTINUE_TIME));
        // The price is the config factor times the cost entry at the counter, truncated to an int
        // and capped at MAX_CONTINUE_COST.
        continuePrice = Mathf.Min(AppConfig.MAX_CONTINUE_COST, (int) (AppConfig.ConfigAdjustFactor*AppConfig.ContinueCost[continueCounter]));
        costText.text = WelrinorStringLib.getNumberString(continuePrice, true);
        // If the countdown expires with no choice made, the same path as pressing close is taken.
        timer.StartTimer(CONTINUE_TIME, () => {
            ClosePressed();
        });
        audioSource.Play(BaseManager.Instance.continueTimer, 0.5f, true);
    }

    public void ClosePressed() {
        // Game over is reported only after the close tween finishes, and the looping timer sound
        // is stopped at that point.
        GetComponent<PlaneTweener>().Close(() => {
            audioSource.Stop();
            controller.GameOverAfterContinue();
        });
    }

    public const float CONTINUE_TIME = 9; // 9 secs 

    public void ContinuePressed() {
        audioSource.Stop();
            if (ItemManager.Instance.TrySpendGems(continuePrice, ReasonLabel.ContinueBuy)) {
                controller.AddMoreBall(Mathf.RoundToInt(CONTINUE_TIME));
                WelrinorToast.Instance.Show(TextStrings.GetFmt(rowIds.ID_ADDED_BALLS, Mathf.RoundToInt(CONTINUE_TIME)));
                // Clamping to the last index means repeated continues keep reusing the final cost
                // entry instead of indexing past the array.
                continueCounter = Mathf.Clamp(continueCounter+1, 0, AppConfig.ContinueCost.Length - 1);
                gameSceneController.ContinueMenu.gameObject.SetActive(false);
                controller.GameContinued();
            } else {
                // Stopping the timer keeps its expiry callback, which closes the panel and ends
                // the game, from firing while the shop popup is open.
                timer.Stop();
                PopupCanvas.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP, "Continue");
            }
    }

    private int continuePrice;

    [SerializeField] private WelrinorAudioSource audioSource;
}
