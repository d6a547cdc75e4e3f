/*
 * Controls one selectable gift box whose reveal is driven by its Animator. Clicking sets the
 * reveal flag and tells FreeGiftUI to lock all boxes; animation events then hand the reward to
 * FreeGiftUI and mark the box collected. Boxes that were not picked are revealed later without the
 * flash, and only then show their reward object.
 */
using UnityEngine;
using UnityEngine.UI;
using Google2u;
using TMPro;

public class GiftBox : MonoBehaviour { 

    [SerializeField]
    FreeGiftUI freeGiftUI;

    [SerializeField]
    Animator animController;

    [SerializeField]
    GameObject rewardObj;

    [SerializeField]
    Image rewardImage;

    [SerializeField]
    TextMeshProUGUI rewardQuantityText;

    [SerializeField]
    Button button;

    bool collected;
    /// <summary>
    /// -1 means no reward is assigned; Reset restores it and SetReward replaces it.
    /// </summary>
    int myRewardIndex = -1;

    public int MyRewardIndex
    {
        get { return myRewardIndex; }
    }

    public void Spawn()
    {
        gameObject.SetActive(true);
    }

    public void SetInteractable(bool value)
    {
        button.interactable = value;
    }

    public void ShowUncollectedReward()
    {
        if (collected)
            return;

        animController.SetBool("reveal_without_flash", true);
    }

    public void Reset()
    {
        gameObject.SetActive(false);
        transform.localEulerAngles = Vector3.zero;
        collected = false;
        myRewardIndex = -1;
    }

    public void SetReward(int index, GiftManager.GiftReward giftReward)
    {
        myRewardIndex = index;
        // A quantity of 1 shows no number, so only stacks such as 5 display a count.
        rewardQuantityText.text = giftReward.quantity == 1 ? string.Empty : giftReward.quantity.ToString();
        rewardImage.sprite = GiftManager.Instance.GetGiftIcon(giftReward.type);
        rewardObj.SetActive(false);
    }

    public void OnCollectReward()
    {
        animController.SetBool("reveal", true);
        freeGiftUI.OnSelectReward();
    }

    void AnimEvent_GiveSelectedReward()
    {
        freeGiftUI.GiveReward(MyRewardIndex, transform.position);
        animController.SetBool("reveal", false);
        collected = true;
    }

    void AnimEvent_ShowUncollectedReward()
    {
        rewardObj.SetActive(true);
    }
}
