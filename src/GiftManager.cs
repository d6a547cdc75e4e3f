/*
 * Creates and hands out gift rewards. GetRandomGift builds a weighted chest of gift types from
 * unlocked boosts, life state and gems, then picks one. GiveGift and GiveGifts route rewards
 * through the scene's GiftUI when one exists and time runs at scale 1; otherwise they apply the
 * rewards at once through AwardGiftImmediately. That method credits ItemManager or BoostManager
 * according to the gift type. GetGiftIcon maps each type to its sprite.
 */
using System;
using System.Collections.Generic;
using Logging.Model;
using Welrinor;
using UnityEngine;

public class GiftManager : WelrinorSingleton<GiftManager>
{
	/// <summary>
	/// JACKPOT and UNKNOWN have no case of their own and fall to the default branches of
	/// GetGiftIcon and AwardGiftImmediately.
	/// </summary>
	public enum GiftType
	{
		JACKPOT = 0,
		GEMS = 1,
		LIFE = 2,
		BOMB = 3,
		COLORFUL = 4,
		ARROW = 6,
		FIREBALL = 9,
		SNAKE = 10,
		UNKNOWN = 100
	}
	
	#region GIFTREWARD
	public class GiftReward
	{
		public string Id;
		public GiftType type;
		public int quantity;
		public ReasonLabel reason;
		
		/// <summary>
		/// Gives type UNKNOWN, quantity 1 and reason Unknown through the chained constructors.
		/// </summary>
		public GiftReward() : this(GiftType.UNKNOWN){}
	
		public GiftReward(GiftType type) : this(type, 1, ReasonLabel.Unknown){}
		
		public GiftReward(GiftType type, int quantity, ReasonLabel reason)
		{
			// Each reward gets a fresh GUID, so two rewards with the same contents still have
			// different Ids.
			Id = Guid.NewGuid().ToString ();

			this.type = type;
			this.quantity = quantity;
			this.reason = reason;
		}
	
		public override string ToString()
		{
			return String.Format("[{0}:{1}:{2}]", type.ToString(), quantity, reason);
		}

		/// <summary>
		/// Compares only type and quantity, ignoring Id and reason.
		/// </summary>
		public bool IsSameValue(GiftReward gift)
		{
			return (type == gift.type && quantity == gift.quantity);
		}
	}
	
	#endregion
	
	#region PUBLIC FUNCTIONS
	
	public Sprite GetGiftIcon(GiftType type)
	{
		switch(type)
		{
			case GiftType.ARROW:
				return WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(BoostType.Arrow);
			case GiftType.BOMB:
				return WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(BoostType.Bomb);
			case GiftType.COLORFUL:
				return WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(BoostType.Magic);
			case GiftType.FIREBALL:
				return WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(BoostType.Fireball);
			case GiftType.SNAKE:
				return WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(BoostType.Snake);
			case GiftType.GEMS:
				return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldIcon;
			case GiftType.LIFE:
				return WelrinorSingletonSafe<SpriteLoader>.Instance.itemSprites.life;
			default : 
				WelrinorLog.Error("GiftManager.GetGiftIcon: Unknown gift Icon : " + type, null);
				return WelrinorSingletonSafe<SpriteLoader>.Instance.others.adminGift;
		}
	}
	
	/// <summary>
	/// Each unlocked boost adds 2 entries, or 3 when stock is low. Missing lives add 5 and gems
	/// always add 15. Example: all five boosts unlocked and low, lives not full, gives 15 + 5 + 15
	/// = 35 entries, so gems come up 15 times in 35. With no boosts unlocked and full lives, the
	/// only possible result is GEMS, or JACKPOT when included.
	/// </summary>
	public GiftReward GetRandomGift(bool includeJackpot = false)
	{
		List<GiftType> chest = new List<GiftType>();
		
		if(WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Arrow))
		{
			int weight = 2;
			if( WelrinorSingleton<BoostManager>.Instance.GetBoostCount(BoostType.Arrow) <= 5)
			{
				weight++;
			}
			chest.AddN(GiftType.ARROW, weight);
		}
		
		if(WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Bomb))
		{
			int weight = 2;
			if(WelrinorSingleton<BoostManager>.Instance.GetBoostCount(BoostType.Bomb) <= 5)
			{
				weight++;
			}
			chest.AddN(GiftType.BOMB, weight);
		}
		
		if(WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Magic))
		{
			int weight = 2;
			if(WelrinorSingleton<BoostManager>.Instance.GetBoostCount(BoostType.Magic) <= 5)
			{
				weight++;
			}
			chest.AddN(GiftType.COLORFUL, weight);
		}
		
		if(WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Fireball))
		{
			int weight = 2;
			// Fireball counts as low at 3 or fewer and Snake at 2 or fewer, against 5 for the
			// other boosts.
			if( WelrinorSingleton<BoostManager>.Instance.GetBoostCount(BoostType.Fireball) <= 3)
			{
				weight++;
			}
			chest.AddN(GiftType.FIREBALL, weight);
		}

		if(WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Snake))
		{
			int weight = 2;
			if( WelrinorSingleton<BoostManager>.Instance.GetBoostCount(BoostType.Snake) <= 2)
			{
				weight++;
			}
			chest.AddN(GiftType.SNAKE, weight);
		}

		if(!WelrinorSingleton<ItemManager>.Instance.IsLifeFull())
		{
			chest.AddN(GiftType.LIFE, 5);
		}

		chest.AddN(GiftType.GEMS, 15);


		if(includeJackpot)
		{
			// The jackpot gets a single entry, the lowest weight in the chest.
			chest.Add(GiftType.JACKPOT);
		}
		
		// The one-argument constructor sets quantity 1 and reason Unknown.
		return new GiftReward(chest.pickRandom());
	}

	public void GiveGifts(List<GiftReward> myGiftsList)
	{
		// Gifts go through the UI only at a time scale of exactly 1; a paused or slowed game
		// applies them directly.
		if(WelrinorSingletonScene<GiftUI>.HasInstance && Time.timeScale == 1)
		{
			WelrinorSingletonScene<GiftUI>.Instance.GiveGifts(myGiftsList);
		}
		else
		{
			foreach(GiftReward gift in myGiftsList)
			{
				AwardGiftImmediately(gift);
			}
		}
	}

	public void AddGems(int gems, ReasonLabel label, Vector3? initialPos = null)
	{
		// initialPos is used only on the GiftUI path.
		GiveGift(new GiftReward(GiftType.GEMS, gems, label), initialPos);
	}

	public void AddLife(int life, ReasonLabel label)
	{
		GiveGift(new GiftReward(GiftType.LIFE, life, label));
	}

	public void GiveGift(GiftReward mygift, Vector3? initialPos = null, System.Action onAwarded = null)
	{
		if(WelrinorSingletonScene<GiftUI>.HasInstance && Time.timeScale == 1)
		{
			WelrinorSingletonScene<GiftUI>.Instance.GiveGift(mygift, initialPos, onAwarded);
		}
		else
		{
			AwardGiftImmediately(mygift);

			// On the direct path the callback runs right after crediting; on the UI path GiftUI
			// receives it instead.
			if(onAwarded != null)
			{
				onAwarded();
			}
		}
	}

	public void AwardGiftImmediately(GiftReward mygift)
	{
		switch(mygift.type)
		{
			case GiftType.GEMS : 
				WelrinorSingleton<ItemManager>.Instance.AddGems(mygift.quantity, mygift.reason);
				break;
			case GiftType.LIFE : 
				// Lives are credited by quantity alone; the reason is not passed on.
				WelrinorSingleton<ItemManager>.Instance.AddLife(mygift.quantity);
				break;
			case GiftType.BOMB : 
				WelrinorSingleton<BoostManager>.Instance.AddBoost(BoostType.Bomb, mygift.quantity, false, mygift.reason);
				break;
			case GiftType.COLORFUL : 
				WelrinorSingleton<BoostManager>.Instance.AddBoost(BoostType.Magic, mygift.quantity, false, mygift.reason);
				break;
			case GiftType.ARROW : 
				WelrinorSingleton<BoostManager>.Instance.AddBoost(BoostType.Arrow, mygift.quantity, false, mygift.reason);
				break;
			case GiftType.FIREBALL : 
				WelrinorSingleton<BoostManager>.Instance.AddBoost(BoostType.Fireball, mygift.quantity, false, mygift.reason);
				break;
			case GiftType.SNAKE : 
				WelrinorSingleton<BoostManager>.Instance.AddBoost(BoostType.Snake, mygift.quantity, false, mygift.reason);
				break;
			default:
				WelrinorLog.Error("Invalid gift: " + mygift.ToString());
				break;
		}
	}
	#endregion
}
