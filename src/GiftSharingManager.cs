/*
 * CanAwardGift returns false every time, and Initialize does nothing.
 */
using Welrinor;
using UnityEngine;

public class GiftSharingManager : WelrinorSingleton<GiftSharingManager> {
	
	private const int GIFT_ENABLE_LEVEL = 50;
	
	public bool CanAwardGift()
	{
		return false;
	}

	public void Initialize()
	{
	}
}
