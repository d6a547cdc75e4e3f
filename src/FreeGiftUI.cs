/*
 * Runs a free-gift popup: Show resets the GiftBoxes, tweens the panel in and then fills the boxes
 * from localGiftUI.Rewards in list order. Picking a box locks every box and the close button.
 * GiveReward then passes the choice to localGiftUI, whose completion callback reveals the unpicked
 * rewards and closes the popup three seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Google2u;

public class FreeGiftUI : MonoBehaviour { 

    [SerializeField]
    LocalGiftUI localGiftUI;

    [SerializeField]
    PlaneTweener tween;

    [SerializeField]
    List<GiftBox> giftBoxes;

    [SerializeField]
    Button closeButton;

    [SerializeField]
    Animator anim;

    [SerializeField]
    GameObject[] giftBoxPreBuilt;
    [SerializeField]
    GameObject ufoObj;

    bool isOpen;

    public void Show()
    {
        ToggleCloseButton(true);
        isOpen = true;
        CleanState();

        gameObject.SetActive(true);

        tween.Show(() => {
            anim.enabled = true;
            StartCoroutine(ISpawnGiftBox());
        });
    }

    /// <summary>
    /// Close also calls this directly. Stopping coroutines cancels a pending spawn or delayed
    /// close, and the prebuilt boxes, UFO object and animator return to their starting state for
    /// the next Show.
    /// </summary>
    void OnDisable()
    {
        ufoObj.transform.position = new Vector3(-1256,618,0);
        for (int i = 0; i < giftBoxPreBuilt.Length; i++)
        {
            giftBoxPreBuilt[i].SetActive(false);
        }
        anim.enabled = false;
        StopAllCoroutines();
    }

    public void Close()
    {
        OnDisable();
        tween.CloseDisable();
    }

    public void OnSelectReward()
    {
        ToggleCloseButton(false);
        giftBoxes.ForEach(x => x.SetInteractable(false));
    }

    void ToggleCloseButton(bool val)
    {
        closeButton.interactable = val;
    }

    public void GiveReward(int rewardIndex, Vector3 position)
    {
        closeButton.interactable = false;
        localGiftUI.GiveSelectedGift(rewardIndex, position, MyGiftAwarded);
    }

    void CleanState()
    {
        giftBoxes.ForEach(x => x.Reset());
        closeButton.interactable = true;
    }
    void MyGiftAwarded()
    {
        // The award callback may arrive after this component is destroyed or hidden; Unity's
        // overloaded null check catches destruction.
        if (this == null)
            return;

        if (!gameObject.activeInHierarchy)
            return;

        StartCoroutine(IClose());
    }
    IEnumerator ISpawnGiftBox()
    {
        yield return new WaitForSeconds(0.05f);

        // Box i gets Rewards[i], so Rewards needs at least giftBoxes.Count entries.
        for(int i = 0; i < giftBoxes.Count; i++)
        {
            giftBoxes[i].SetReward(i, localGiftUI.Rewards[i]);
        }

        giftBoxes.ForEach(x => x.SetInteractable(true));
    }

    IEnumerator IClose()
    {

        giftBoxes.ForEach(x => x.ShowUncollectedReward());

        yield return new WaitForSeconds(3.0f);

        if (!isOpen)
            yield return null;
        else
            Close();
    }
}
