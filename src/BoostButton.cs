/*
 * Drives one boost button's look and click response from the unlock state and the stock kept by
 * BoostManager. RefreshMe redraws the locked or unlocked art, the count, the infinite marker and
 * the selected marker. It runs on enable, after a pre-level boost is toggled, and whenever the
 * static BoostManager.BoostChanged event fires. A click on a locked boost shows a toast. A click
 * on an unlocked boost is passed to BoostDialogUI, which decides whether to toggle, use or sell
 * the boost.
 */
using Google2u;
using Welrinor;
using StarPopGameplay;
using UnityEngine;
using UnityEngine.UI;
using rowIds = Google2u.Localization.rowIds;
public class BoostButton : WelrinorButtonInteractable
{
    public BoostType myBoost;
    public GameObject counterObj;
    public GameObject selectedObj;
    public WelrinorText counterText;
    [SerializeField] private GameObject unlockInfo;

    [SerializeField] private Sprite bgLocked;
    [SerializeField] private Sprite bgUnlocked;
    [SerializeField] private GameObject infiniteObj;
    [SerializeField] private G2UText appendUnlockLevel;
    public bool autoSetBoostSprite = true;

    private Image myImg;
    private bool toastShown;

    protected new void Awake()
    {
        base.Awake();
        myImg = transform.GetComponent<Image>();
    }

    protected new void OnEnable()
    {
        base.OnEnable();
        // Removing the handler before adding it keeps repeated enables from registering RefreshMe
        // twice on the static event.
        BoostManager.BoostChanged -= RefreshMe;
        BoostManager.BoostChanged += RefreshMe;
        RefreshMe();

        if(appendUnlockLevel != null)
        {
            // Shows the boost's unlock level number after a space, read from the unlock map for
            // this boost.
            appendUnlockLevel.append = " " + WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap[myBoost];
            appendUnlockLevel.Refresh();
        }
    }

    protected new void OnDisable()
    {
        base.OnDisable();
        // The event is static, so the handler must be removed here or it keeps firing for a
        // disabled button.
        BoostManager.BoostChanged -= RefreshMe;
    }


    protected override void OnClick()
    {
        base.OnClick();
        if (!WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myBoost))
        {
            // toastShown is never reset in this class, so each button shows the locked toast at
            // most once, and not while another toast is visible.
            if (!toastShown && !WelrinorSingletonSafe<WelrinorToast>.Instance.IsVisible)
            {
                toastShown = true;
                WelrinorSingletonSafe<WelrinorToast>.Instance.ShowWelrinor(TextStrings.Get(rowIds.ID_PLAY_MORE), 1.5f);
            }
            return;
        }

        if (WelrinorSingletonSafe<BoostDialogUI>.HasInstance)
        {
            WelrinorSingletonSafe<BoostDialogUI>.Instance.BoostButtonPressed(myBoost, transform);

            // TogglePreLevelBoost does not raise BoostChanged, so the selected marker is refreshed
            // here by hand.
            if (myBoost.IsPreLevelBoost())
            {
                RefreshMe();
            }
        }
    }

    void RefreshMe()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, which
        // guards the case where the static event still calls this handler.
        if(this == null)
        {
            return;
        }
       
        var isUnlocked = WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myBoost);
        if (!isUnlocked)
        {
            // This expects the button to have at least one child and a parent with an Image
            // component.
            myImg.enabled = false;
            transform.GetChild(0).gameObject.SetActive(true);
            transform.parent.GetComponent<Image>().sprite = bgLocked;

            if (selectedObj != null)
                selectedObj.SetActive(false);

            if (counterText != null)
                counterText.gameObject.SetActive(false);

            if (infiniteObj != null)
                infiniteObj.SetActive(false);
        }
        else {
            // With autoSetBoostSprite off, an unlocked button keeps whatever image, child and
            // background it already has.
            if (autoSetBoostSprite)
            {
                myImg.enabled = true;
                transform.GetChild(0).gameObject.SetActive(false);
                transform.parent.GetComponent<Image>().sprite = bgUnlocked;
            }
        }

        if (unlockInfo != null)
            unlockInfo.SetActive(!isUnlocked);

        var count = WelrinorSingleton<BoostManager>.Instance.GetBoostCount(myBoost);

        // This is a first pass, and the infinite case and the selected case below can override it.
        if (counterObj != null)
            counterObj.SetActive(count > 0 && isUnlocked);

        if (counterText != null)
        {
            if (infiniteObj != null)
                infiniteObj.gameObject.SetActive(false);

            // A gameplay boost played on its own unlock level is free, because SpendBoost returns
            // true there without decrementing. The marker replaces the number in that case.
            if (infiniteObj != null && WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap.ContainsKey(myBoost) && WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap[myBoost] == GlobalData.GetCurrentLevel() && myBoost.IsGameplayBoost())
            {
                    infiniteObj.gameObject.SetActive(true);
                    counterText.gameObject.SetActive(false);
                    counterObj.SetActive(true);
            }
            else
            {
                counterText.Set(WelrinorStringLib.getNumberString(count));
                counterText.gameObject.SetActive(isUnlocked);
            }
        }

        if (selectedObj != null)
        {
            // When a pre-level boost is selected, the selected marker replaces the counter. For
            // example, a count of 3 that is unlocked and selected hides the counter and shows
            // selectedObj.
            var isSelected = myBoost.IsPreLevelBoost() &&
                             WelrinorSingleton<BoostManager>.Instance.IsPreLevelBoostActivated(myBoost);

            selectedObj.SetActive(isSelected && isUnlocked);
            if (counterObj != null)
                counterObj.SetActive(!isSelected && isUnlocked);
        }
    }
}
