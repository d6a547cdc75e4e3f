/*
 * A gem-priced purchase dialog. Show fills the labels, keeps the cost and moves the dialog in with
 * GEAnim. Closed reports false through Result, moves out and destroys the object later. Purchased
 * subtracts the cost through CoinManager and reports true, or opens the diamond shop when that
 * fails.
 */
using UnityEngine;
using System;
using Welrinor;
using UnityEngine.UI;
using Google2u;
using Random = UnityEngine.Random;
using CodeStage.AntiCheat.ObscuredTypes;

[Obsolete("to deprecate")]
public class BuyDialogUsingGems : MonoBehaviour
{
    public Text banner;
    public Text heading;
    public Text description;
    public Text cost;
    
    private int costValue;
    /// <summary>
    /// Starts as a no-op so it can be called without a listener. It receives true after a
    /// successful purchase and false on close.
    /// </summary>
    public Action<bool> Result = (a) => { };

    private GEAnim myAnim;

    void Awake()
    {
        myAnim = GetComponent<GEAnim>();
    }

    public void Show(string banner, string heading, string description, int cost)
    {
        this.banner.text = banner;
        this.heading.text = heading;
        this.description.text = description;
        costValue = cost;
        this.cost.text = WelrinorStringLib.getNumberString(cost);

        myAnim.MoveIn();
    }

    private void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }

    public void Closed()
    {
        Result(false);

        myAnim.MoveOut();
        // The object is hidden and destroyed only after the move-out tween has had its full time.
        // OnDestroy cancels any pending tween on this object.
        LeanTween.delayedCall(gameObject, myAnim.m_MoveOut.Time, () => { gameObject.SetActive(false); Destroy(gameObject); });
    }

    public void Purchased()
    {
        // When the subtraction fails, Result is not called and the dialog stays open behind the
        // shop popup.
        if (CoinManager.Instance.Subtract(costValue))
        {
            Result(true);
        }
        else
        {
            WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP);
        }
    }
}
