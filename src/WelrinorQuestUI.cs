/*
 * Quest panel that, on enable, fills one task row per quest task and sets the reward area by quest
 * state: awarded, claimable or in progress. Each update tick writes a footer prefix ("next in" or
 * "ending in") plus the remaining time. ClaimReward marks the quest awarded, gives the gift and
 * redraws the state.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;
using GiftRewardType = GiftManager.GiftReward;
using static Google2u.Localization;

public class WelrinorQuestUI : WelrinorUpdater {

    public WelrinorQuestTaskUI[] taskList;
    public Image rewardIcon;
    public WelrinorText collectWinText;
    public WelrinorText rewardQuantity;
    public Button rewardButton;
    public WelrinorText footerText;
    public Transform rewardSpawnPoint;

    [SerializeField]
    GameObject backLight;

    [SerializeField]
    WelrinorText collectedWinText;

    string preFixFooter = string.Empty;

    WelrinorQuest quest {
        get {
            // Reading ActiveQuest lazily initializes the manager's quest, so the first panel
            // opened triggers load or generation.
            return WelrinorSingleton<WelrinorQuestManager>.Instance.ActiveQuest;
        }
    }

    void EnsureTaskItems(int size) {
        // Only logs; no rows are created, and the manager caps quests at three tasks, so three
        // rows cover every quest.
        if (taskList.Length < size) {
            WelrinorLog.Error("Quest have more than planned [" + taskList.Length + "] items :" + size);
        }
    }

    void DeActiveAll() {
        foreach (var item in taskList) {
            item.gameObject.SetActive(false);
        }
    }

    void OnEnable() {
        base.OnEnable();
        DeActiveAll();
        if (quest != null) {
            int i = 0;
            EnsureTaskItems(quest.tasks.Count);
            foreach (var task in quest.tasks) {
                taskList[i++].Initialize(task);
            }
            CheckQuest();
        }
    }

    void CheckQuest() {
        rowIds winText = rowIds.ID_WIN;
        // "Next in" is the default prefix; only an unfinished quest switches it to "ending in",
        // since the countdown then runs to its expiry.
        preFixFooter = TextStrings.Get(rowIds.ID_NEXT_IN);
        if (quest.IsAwarded) {
            backLight.SetActive(false);
            rewardButton.interactable = false;
            winText = rowIds.ID_AWARDED;
        } else if (quest.IsCompleted()) {
            backLight.SetActive(true);
            rewardButton.interactable = true;
            winText = rowIds.ID_COLLECT;
        } else {
            backLight.SetActive(false);
            rewardButton.interactable = false;
            winText = rowIds.ID_COLLECT;
            preFixFooter = TextStrings.Get(rowIds.ID_ENDING_IN);
        }
			preFixFooter = preFixFooter + " ";
        collectWinText.Set( TextStrings.Get( winText ) );
		collectedWinText.Set(TextStrings.Get(winText));

        // The claim text shows only when completed and not yet awarded. The other text is driven
        // from the first one's activeInHierarchy, so it shows in every other case only while the
        // parent hierarchy is active.
        collectWinText.gameObject.SetActive(quest.IsCompleted() && !quest.IsAwarded);
        collectedWinText.gameObject.SetActive(!collectWinText.gameObject.activeInHierarchy);

        rewardIcon.sprite = WelrinorSingleton<GiftManager>.Instance.GetGiftIcon(quest.reward.type);
        // Quantities of 0 or 1 both display as 1.
        rewardQuantity.Set((quest.reward.quantity > 1) ? quest.reward.quantity.ToString() : "1");
    }

    public void ClaimReward() {
        // Disabled first so a second tap cannot claim again before CheckQuest redraws the state.
        rewardButton.interactable = false;
        quest.IsAwarded = true;
        WelrinorSingleton<GiftManager>.Instance.GiveGift(WelrinorSingleton<WelrinorQuestManager>.Instance.ActiveQuest.reward, null);
        CheckQuest();
    }

    protected override void WelrinorUpdate() {
        base.WelrinorUpdate();
        // The prefix comes from CheckQuest, which OnEnable runs before ticks show this text.
        footerText.Set(preFixFooter + quest.GetTimeRemaining().ToWelrinorString());
    }
}
