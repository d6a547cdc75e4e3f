/*
 * A button showing one pending social reward. Show stores the reward, sets its icon and quantity
 * and activates the button. A click grants the lives or gems, clears the reward and closes through
 * TweenMe. Both paths notify SocialRewardsUI.
 */
using UnityEngine;
using UnityEngine.UI;

using Welrinor;
using TMPro;

public class CollectReward : WelrinorButtonInteractable
{
    public Image icon;
    public WelrinorText quantity;

    private WelrinorSocialRewarder.Reward reward = null;

    public bool IsRewardPending { 
        get
        {
            return !(reward == null);
        }
    }

    /// <summary>
    /// Re-displays the stored reward, and does nothing when none is pending.
    /// </summary>
    public void Show()
    {
        if(IsRewardPending)
        {
            Show(reward);
        }
    }
    
    public void Show(WelrinorSocialRewarder.Reward reward)
    {
        this.reward = reward;
        // Only GOLD and LIFE set an icon; any other type keeps the previous sprite.
        if (reward.type == RewardType.GOLD)
        {
            icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldIcon;
        }
        else if (reward.type == RewardType.LIFE)
        {
            icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.itemSprites.life;
        }
        quantity.Set(reward.quantity.ToString());
        gameObject.SetActive(true);
        SocialRewardsUI.RewardStatusChanged();
    }

    protected override void OnClick()
    {
        base.OnClick();

        if(reward != null)
        {
            if (reward.type == RewardType.LIFE)
            {
                // Lives go straight to ItemManager, while gems go through GiftManager with a
                // reason label.
                WelrinorSingleton<ItemManager>.Instance.AddLife(reward.quantity);
            }
            else if (reward.type == RewardType.GOLD)
            {
                WelrinorSingleton<GiftManager>.Instance.AddGems(reward.quantity, ReasonLabel.SocialReward);
            }
        }
        // Cleared for any type, including ones that grant nothing, so IsRewardPending is already
        // false when RewardStatusChanged fires.
        reward = null;
        gameObject.GetComponent<TweenMe>().CloseDisable();
        SocialRewardsUI.RewardStatusChanged();
    }

    void OnDestroy()
    {
        LeanTween.cancel(this.gameObject);
    }
}
