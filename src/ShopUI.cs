/*
 * Opens and closes the shop panel through a PlaneTweener and records in ShopSource where it was
 * opened from. Show hides the host and sale objects and starts the open tween. ShowCompleted
 * reveals them once the tween ends, showing sale objects only while an in-app sale is running.
 * Close clears the source, then closes the sale footer before the main panel.
 */
using System.Collections;
using Welrinor;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShopUI : WelrinorSingletonSafe<ShopUI> {

    public string ShopSource { get; private set; }

    public void Show(string source) {
        // A non-empty source gets a prefix, so "Gems" becomes "Shop.Gems"; a null or empty source
        // gives just "Shop".
        if (!string.IsNullOrEmpty(source)) {
            source = "Shop." + source;
        } else {
            source = "Shop";
        }
        ShopSource = source;

        for (int i = 0; i < hosts.Length; ++i) {
            hosts[i].SetActive(false);
        }
        for (int i = 0; i < saleObjs.Length; ++i) {
            saleObjs[i].SetActive(false);
        }
        myTweener.Show(ShowCompleted);

        // Only build indices 4 and 5 change the gem counter; in any other scene it keeps whatever
        // state it already had.
        if (SceneManager.GetActiveScene().buildIndex == 4) {
            gemCounter.SetActive(false);
        } else if (SceneManager.GetActiveScene().buildIndex == 5) {
            if (BoostDialogUI.Instance.IsOpen) {
                gemCounter.SetActive(false);
            } else {
                gemCounter.SetActive(true);
            }
        }
    }


    public PlaneTweener myTweener;
    public GameObject gemCounter;
    public GameObject[] saleObjs;
	public GameObject[] hosts;
    public GameObject SaleFooter;

    private void Awake() {
        base.Awake();
        myTweener.gameObject.SetActive(false);
    }
    
    private void ShowCompleted() {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a
        // tween callback that arrives after destruction does nothing.
        if (this == null) {
            return;
        }

        for (int i = 0; i < hosts.Length; ++i) {
            hosts[i].SetActive(true);
        }
        if(WelrinorSingleton<SaleManager>.Instance.IsIAPSaleOn) {
            for (int i = 0; i < saleObjs.Length; ++i) {
                saleObjs[i].SetActive(true);
            }   
        }  
    }
    
    public void Close() {
        if (this == null) {
            return;
        }

        ShopSource = string.Empty;

        StartCoroutine(CloseTween());
    }

    private IEnumerator CloseTween() {
        SaleFooter.GetComponent<TweenMe>().Close();
        // Waits for the footer's close tween only while a sale is running; otherwise the main
        // panel closes on the next frame.
        yield return new WaitForSeconds(WelrinorSingleton<SaleManager>.Instance.IsIAPSaleOn ? SaleFooter.GetComponent<TweenMe>().closeTime:0);
        if (myTweener != null) {
            myTweener.Close();
        }        
    }
    
    void OnDisable() {
        LeanTween.cancel(gameObject);
    }
}
