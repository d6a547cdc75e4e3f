/*
 * Picks the level-up SKU by total in-app spend: LevelUp1 for none, LevelUp2 for up to 10, and
 * LevelUp5 above that.
 */
using Welrinor;

public class LevelUpShop : InAppItem
{
	private void OnEnable()
	{
		base.OnEnable();
		string sku = "LevelUp1";
		if (WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() == 0)
		{
			sku = "LevelUp1";
		}
		else if (WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() <= 10)
		{
			sku = "LevelUp2";
		}
		else
		{
			sku = "LevelUp5";
		}
		SetBillingId(sku);
	}
}
