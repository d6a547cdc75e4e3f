/*
 * Animates reward gifts flying to their on-screen counters and grants each gift when its flight
 * ends, while keeping a persisted list of gifts that have started but not yet been granted.
 * GiveGift picks a prefab and destination by gift type, adds the gift to the pending list, opens
 * the top bar or boost panel, and spawns a MoveMe whose completion callback grants the gift,
 * removes it from the list and runs Awarded. Save writes the pending list to ObscuredPrefs and
 * Awake reads it back, so AwardPendingGifts can replay gifts cut off before they completed.
 * isAwardingGift is set when a flight starts and cleared in Awarded.
 */
using System;
using Welrinor;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GiftUI : WelrinorSingletonScene<GiftUI>
{
	public GameObject gemMover;
	public GameObject lifeMover;
	public GameObject bombMover;
	public GameObject colorfulMover;
	public GameObject arrowMover;
	public GameObject fireballMover;
	public GameObject snakeMover;
	public Transform gemDestination;
	public Transform lifeDestination;
	public Transform bombDestination;
	public Transform colorfulDestination;
	public Transform arrowDestination;
	public Transform fireballDestination;
	public Transform snakeDestination;
	public TweenMe giftBoostUI;
	public GameObject layover;
	public TopBar giftTopBar;
	/// <summary>
	/// Holds every gift whose flight has started but whose completion callback has not yet run;
	/// ReadPendingGifts may replace it with the saved list.
	/// </summary>
	private List<GiftManager.GiftReward> pendingRewards= new List<GiftManager.GiftReward>();

	/// <summary>
	/// Used both as the MoveMe flight time and as the delay in Awarded before the top bar and boost
	/// panel are reset.
	/// </summary>
	public const float TRAVEL_TIME = 1.5f;
	private const float GIFT_X_DELTA = 1.25f;
	
	private const string PP_KEY_PENDING_GIFTS = "GiftUI.PendingGifts";
	
	
	private void Awake()
	{
		base.Awake ();
		
		// The layover stays hidden until a gift flight starts and is hidden again in Awarded.
		this.layover.SetActive (false);
		ReadPendingGifts ();
	}

	
	public bool IsNotAwardingGift()
	{
			return !this.isAwardingGift;
	}
	
	private bool isAwardingGift = false;


	public bool AwardPendingGifts()
	{
		if (pendingRewards != null && pendingRewards.Count > 0) {

			WelrinorLog.Warn ("User have pending gifts: " + pendingRewards.ToWelrinorString(), null);
			
			// The copy is needed because GiveGift adds each gift back to pendingRewards; looping
			// over pendingRewards itself would see its Count grow with every call.
			List<GiftManager.GiftReward> list = new List<GiftManager.GiftReward>(pendingRewards);
			
			pendingRewards.Clear ();
			
			GiveGifts (list);
			
			return true;
		} 
		return false;
	}
	public void GiveGifts(List<GiftManager.GiftReward> myGiftsList)
	{
		for (int i = 0; i < myGiftsList.Count; i++) {
			// Fans gifts out around this transform, alternating sides: i = 0, 1, 2, 3, 4 gives pos
			// 0, -1, 1, -2, 2, so x offsets 0, -1.25, 1.25, -2.5, 2.5.
			int pos = (i+1)/2;
			if(i%2!=0)
			{
				pos = -pos;
			}
			GiveGift (myGiftsList [i], this.transform.position+(pos)*GIFT_X_DELTA*Vector3.right);
		}
	}
	
	private const string FIRST_GIFT_GIVEN_KEY = "GiftUI.FIRST_GIFT_GIVEN_KEY";

	/// <summary>
	/// The prefs key is the constant followed by the reason's string form, so each reason has its
	/// own flag; it reads false until GiveGift sets it.
	/// </summary>
	public static bool IsFirstGift(ReasonLabel reasonLabel)
	{
		return !WelrinorPlayerPrefs.GetBool (FIRST_GIFT_GIVEN_KEY + reasonLabel);
	}
	
	public void GiveGift(GiftManager.GiftReward mygift, Vector3? initialPos=null, System.Action onAwarded=null, bool unscaledTime=false)
	{
		WelrinorLog.Info ("Awarding: " + mygift);

		// Only gem gifts set the flag, so other gift types leave IsFirstGift true for that reason.
		if (IsFirstGift (mygift.reason) && mygift.type == GiftManager.GiftType.GEMS) {
			WelrinorPlayerPrefs.SetBool(FIRST_GIFT_GIVEN_KEY + mygift.reason, true);
		}

		GameObject toMove = null;
		Transform dest = null;
		bool isGiftTop = false;
		bool isGiftBoost = false;

		switch (mygift.type)
		{
		case GiftManager.GiftType.GEMS:
			toMove = this.gemMover;
			dest = this.gemDestination;
			isGiftTop = true;
			break;
		case GiftManager.GiftType.LIFE:
			toMove = this.lifeMover;
			dest = this.lifeDestination;
			isGiftTop = true;
			break;
		case GiftManager.GiftType.BOMB:
			toMove = this.bombMover;
			dest = this.bombDestination;
			isGiftBoost = true;
			break;
		case GiftManager.GiftType.COLORFUL:
			toMove = this.colorfulMover;
			dest = this.colorfulDestination;
			isGiftBoost = true;
			break;
		case GiftManager.GiftType.ARROW:
			toMove = this.arrowMover;
			dest = this.arrowDestination;
			isGiftBoost = true;
			break;
		case GiftManager.GiftType.FIREBALL:
			toMove = this.fireballMover;
			dest = this.fireballDestination;
			isGiftBoost = true;
			break;
		case GiftManager.GiftType.SNAKE:
			toMove = this.snakeMover;
			dest = this.snakeDestination;
			isGiftBoost = true;
			break;
		// Returns before any state changes, so an unknown type is neither pending nor granted and
		// the layover stays as it was.
		default:
			WelrinorLog.Error("Invalid gift: "+mygift);
			return;
		}
		this.isAwardingGift = true;
		// Adding to the pending list before the flight means a Save during the flight persists the
		// gift, which AwardPendingGifts can later replay.
		AddGiftToPending (mygift);
		if (isGiftTop)
		{
			giftTopBar.ShowGift();
		}
		if(isGiftBoost)
		{
			this.giftBoostUI.Show();
		}
		System.Action onComplete = ()=>
		{
			// Unity reports a destroyed object as null; if GiftUI is gone when the flight ends,
			// nothing is granted and the gift stays in the pending list.
			if(this!=null)
			{
			WelrinorSingleton<GiftManager>.Instance.AwardGiftImmediately(mygift);
			RemoveGiftFromPending(mygift);
			Awarded (isGiftTop, isGiftBoost, mygift.reason, unscaledTime);
			if(onAwarded!=null)
				{
			        onAwarded();
				}
			}
		};
		// The copy is parented without keeping its world position; initialPos, when given,
		// overrides that position afterwards.
		GameObject move = GameObject.Instantiate(toMove);
		MoveMe moveMe = move.GetComponent<MoveMe>();
		moveMe.destination = dest;
		moveMe.transform.SetParent(this.transform, false);
		moveMe.travelTime = TRAVEL_TIME;
		if(initialPos!=null)
		{
			move.transform.position = initialPos.Value;
		}
		moveMe.Show(mygift.quantity, onComplete, unscaledTime);
		this.layover.SetActive(true);
	}

	/// <summary>
	/// unscaledTime sets the reset delays to setUseEstimatedTime, so they can still run while
	/// Time.timeScale is 0; GiveGift always passes its own value, so the default here is not used
	/// from this class.
	/// </summary>
	private void Awarded(bool closeTopGiftUI, bool closeBoostUI, ReasonLabel reason, bool unscaledTime = true)
	{
	

		if(closeTopGiftUI)
		{
			LeanTween.delayedCall(giftTopBar.gameObject, TRAVEL_TIME, ()=>{
				giftTopBar.Reset();
			}).setUseEstimatedTime(unscaledTime);
		}
		if(closeBoostUI)
		{
			LeanTween.delayedCall(giftBoostUI.gameObject, TRAVEL_TIME, ()=>{
				this.giftBoostUI.CloseDisable();
			}).setUseEstimatedTime(unscaledTime);
		}
		this.layover.SetActive(false);

		// Only these three reasons trigger an ad, each after a one-second delay; any other reason
		// shows none.
		float adDelay = 1.0f;
		if(reason == ReasonLabel.SpinWheelGift)
		{
			WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.SPIN_WHEEL, adDelay);
		}
		else if(reason == ReasonLabel.QuestGift)
		{
			WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.QUEST_COMPLETE, adDelay);
		}
		else if(reason == ReasonLabel.LocalGift)
		{
			WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.LOCAL_GIFT, adDelay);
		}
		this.isAwardingGift = false;
	}
	
	private void AddGiftToPending(GiftManager.GiftReward mygift)
	{
		pendingRewards.Add (mygift);
	}

	private void RemoveGiftFromPending(GiftManager.GiftReward myGift)
	{
		// Presence is checked by Id; when no entry matches, the list is only logged and left
		// unchanged.
		if (pendingRewards.Any (x => x.Id == myGift.Id)) {
			pendingRewards.Remove (myGift);
		} else {
			WelrinorLog.Error("RemoveGiftFromPending gift does not exist: "+myGift + " [in] " + pendingRewards.ToWelrinorString());
		}
	}


	protected override void Save ()
	{
		base.Save ();
		
		WelrinorLog.Info("GiftUI: Saving pending gifts: "+pendingRewards.ToWelrinorString());
		// The whole list is saved, including gifts still in flight.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString (PP_KEY_PENDING_GIFTS, pendingRewards.Serialize());
	}


	private void ReadPendingGifts()
	{
		// With a missing or empty key the list keeps its empty initial value; a deserialize that
		// yields null is replaced by an empty list.
		string temp = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString (PP_KEY_PENDING_GIFTS, string.Empty);
		if (!string.IsNullOrEmpty (temp)) {
			pendingRewards = temp.Deserialize<List<GiftManager.GiftReward>>();
			if(pendingRewards==null){
				WelrinorLog.Error("User Setting is null");
				pendingRewards = new List<GiftManager.GiftReward>();
				}
		}
	}


}
