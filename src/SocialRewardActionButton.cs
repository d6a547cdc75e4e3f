/*
 * One button per social reward action. It shows the gems or lives that action would grant and
 * greys itself out when the reward can't be claimed. InitGems or InitLife fixes the reward and
 * icon, then Check redraws the quantity, materials and fonts. Check runs again when
 * SocialRewardsUI raises RewardStatusChanged and, for the video action, when a rewarded video
 * loads. A click passes the action and its reward to the social rewarder.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using System.Collections.Generic;
using static Google2u.Localization;
using TMPro;

public class SocialRewardActionButton : WelrinorButtonInteractable {
	public WelrinorText rewardQuantity;
	public Image rewardImg;
	public RewardAction action;
	private bool isForLife;
	private TMP_FontAsset rewardQuantityFontAsset;
	private TMP_FontAsset rewardActionFontAsset;
	[SerializeField] TextMeshProUGUI rewardActionTxt;
	[SerializeField] Material disableMaterial;
	[SerializeField] TMP_FontAsset disableFontAsset;

	private WelrinorSocialRewarder.Reward reward;

	/// <summary>
	/// Active only while the rewarder reports the action available, the quantity is positive and no
	/// collected reward is waiting. A WATCH_VIDEO button set up for lives gets quantity 0, so it is
	/// never active.
	/// </summary>
	public bool IsRewardActive { get { return WelrinorSingleton<WelrinorSocialRewarder>.Instance.IsAvailable(action) && reward.quantity > 0
									   && !WelrinorSingletonSafe<SocialRewardsUI>.Instance.IsRewardPending; } }

	void Awake() {
		base.Awake();
		// Removing the handler before adding it keeps a repeated Awake from registering Check
		// twice.
		SocialRewardsUI.RewardStatusChanged -= Check;
		SocialRewardsUI.RewardStatusChanged += Check;
		if (action == RewardAction.WATCH_VIDEO) {
			GoogleMobileAd.OnRewardedVideoLoaded -= Check;
			GoogleMobileAd.OnRewardedVideoLoaded += Check;
		}
	}

	void OnDestroy() {
		SocialRewardsUI.RewardStatusChanged -= Check;
		if (action == RewardAction.WATCH_VIDEO) {
			GoogleMobileAd.OnRewardedVideoLoaded -= Check;
		}
	}

	public void InitGems() {
		reward = new WelrinorSocialRewarder.Reward(RewardType.GOLD, MyGemRewards());
		rewardImg.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldIcon;
		isForLife = false;
		Check();
	}

	public void InitLife() {
		reward = new WelrinorSocialRewarder.Reward(RewardType.LIFE, MyLifeRewards());
		rewardImg.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.itemSprites.life;
		isForLife = true;
		Check();
	}

	void Check() {
		if (this == null || reward == null || !WelrinorSingleton<WelrinorSocialRewarder>.HasInstance)
			return;
		TextMeshProUGUI txtMesh = rewardQuantity.GetComponent<TextMeshProUGUI>();
		// The original fonts are cached on the first call so they can be restored after being
		// swapped for disableFontAsset.
		if (rewardActionFontAsset == null) {
			rewardActionFontAsset = rewardActionTxt.font;
		}
		if (rewardQuantityFontAsset == null) {
			rewardQuantityFontAsset = txtMesh.font;
		}
		// A life reward at or above the life cap reads "Full"; any other reward shows the amount
		// plus "x", so 2 gives "2x".
		rewardQuantity.Set(isForLife && reward.quantity >= ItemManager.CapOfLife ? "Full" : WelrinorStringLib.getNumberString(reward.quantity, false) + "x");
		var images = new List<Image>(GetComponentsInChildren<Image>());
		// Adds the button's own Image so its background takes the disabled material along with its
		// children.
		images.Add(GetComponent<Image>());
		images.ForEach(image => { if (image != null) image.material = IsRewardActive ? null : disableMaterial; } );
		txtMesh.font = IsRewardActive ? rewardQuantityFontAsset : disableFontAsset;
		// Quantity text is orange while the reward is active and white while it is disabled.
		txtMesh.color = IsRewardActive ? new Color(0.95f, 0.51f, 0f, 1f) : Color.white;
		rewardActionTxt.font = IsRewardActive ? rewardActionFontAsset : disableFontAsset;
	}

	protected override void OnClick() {
		base.OnClick();
		if (WelrinorSingleton<WelrinorReachability>.Instance.IsOffline) {
			WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(TextStrings.Get(rowIds.ID_NO_INTERNET), "Space Cats Pop");
			return;
		}
		WelrinorSingleton<WelrinorSocialRewarder>.Instance.Act(action, reward);
		// For the video action the redraw waits for the next status or video-loaded event instead
		// of running at once.
		if (action != RewardAction.WATCH_VIDEO)
			Check();
	}

	int MyGemRewards() {
		switch (action) {
			case RewardAction.FB_LOGIN: return AppConfig.FB_CONNECT_GIFT_VALUE;
			case RewardAction.FB_INVITE: return WelrinorRandom.pickRandom(AppConfig.GoldGiftFbInvite);
			case RewardAction.FB_POST:
			case RewardAction.TWITTER_POST: return  WelrinorRandom.pickRandom(AppConfig.GoldGiftFbTwitterPost);
			case RewardAction.WATCH_VIDEO: return WelrinorRandom.pickRandom(AppConfig.GoldGiftRewardedVideo);
			default: return 0;
		}
	}

	int MyLifeRewards() {
		switch (action) {
			// Life amounts are fixed here, while gem amounts come from AppConfig, some of them
			// picked at random from a table on each Init.
			case RewardAction.FB_LOGIN: return 6;
			case RewardAction.FB_INVITE:
			case RewardAction.FB_POST:
			case RewardAction.TWITTER_POST: return 2;
			default: return 0;
		}
	}
}
