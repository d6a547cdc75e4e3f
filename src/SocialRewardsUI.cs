/*
 * Panel listing the social reward buttons and a collect button. Show sets up every button for gold
 * or lives and moves claimable buttons ahead of the rest. It then opens the panel and shows the
 * collect button once the open tween finishes. RewardUser hands a granted reward to the collect
 * button, whose pending state disables all the buttons through IsRewardPending.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class SocialRewardsUI : WelrinorSingletonSafe<SocialRewardsUI> {
	public PlaneTweener myTweener;
	private CollectReward rewarderCollectBtn;
	private SocialRewardActionButton[] socialButtons;

	/// <summary>
	/// Starts as an empty delegate so it can be invoked without a null check.
	/// </summary>
	public static System.Action RewardStatusChanged = () => {};

	public bool IsRewardPending { get { return rewarderCollectBtn.IsRewardPending; } }

	void Awake() {
		base.Awake();
		myTweener.gameObject.SetActive(false);
		// Passing true also finds buttons on inactive objects.
		socialButtons = GetComponentsInChildren<SocialRewardActionButton>(true);
		rewarderCollectBtn = GetComponentInChildren<CollectReward>(true);
		rewarderCollectBtn.gameObject.SetActive(false);
	}

	public void Show(RewardType type) {
		foreach (var button in socialButtons) {
			if (button != null) {
				switch(type) {
					case RewardType.GOLD:
						button.InitGems();
						break;
					case RewardType.LIFE:
						button.InitLife();
						break;
				}
			}
		}
		SortSocialReward();
		myTweener.Show(() => {
			rewarderCollectBtn.Show();
		});
	}

	public void RewardUser(WelrinorSocialRewarder.Reward reward) {
		if (this != null && reward != null) {
			rewarderCollectBtn.Show(reward);
		}
	}

	public void Close() {
        if (this == null) {
            return;
        }
        if (myTweener != null) {
            myTweener.Close();
        }
		rewarderCollectBtn.gameObject.SetActive(false);
    }

	private void SortSocialReward() {
		// Each inactive button swaps with the first active one after it, in both the array and the
		// hierarchy, so active buttons end up first; [off, off, on] becomes [on, off, off].
		for (int i = 0; i < socialButtons.Length; i++) {
			if (!socialButtons[i].IsRewardActive) {
				for (int k = i + 1; k < socialButtons.Length; k++) {
					if (socialButtons[k].IsRewardActive) {
						int iIndex = socialButtons[i].transform.GetSiblingIndex();
						int kIndex = socialButtons[k].transform.GetSiblingIndex();
						socialButtons[k].transform.SetSiblingIndex(iIndex);
						socialButtons[i].transform.SetSiblingIndex(kIndex);
						SocialRewardActionButton btn = socialButtons[k];
						socialButtons[k] = socialButtons[i];
						socialButtons[i] = btn;
						break;
					}
				}
			}
		}
	}
}
