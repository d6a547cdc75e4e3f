/*
 * Each time it is enabled, shows its object only if the sharing manager allows a gift.
 */
using Welrinor;
using UnityEngine;

public class GiftSharingIcon : MonoBehaviour
{
	
	private void OnEnable()
	{
		this.gameObject.SetActive(WelrinorSingleton<GiftSharingManager>.Instance.CanAwardGift());
	}
}
