/*
 * Each frame, shows the time left on the largest in-app bonus sale. When no such sale is active it
 * clears the text and hides the parent image; the sale is looked up only on enable.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class SaleRemainingTimeText : WelrinorText
{
	DailySale.SaleInfo topSale;
	Image parentImage;

    void OnEnable ()
    {
		topSale = DailySale.GetLargestSale (DailySale.SaleInfo.Type.IN_APP_BONUS);
		parentImage = GetComponentInParent <Image> ();
    }

	void Update ()
	{
		if (topSale != null && topSale.IsActive ()) {
            Set (topSale.TimeRemaining ().ToWelrinorStringDual ());
			parentImage.enabled = true;
		} else { Set (string.Empty); parentImage.enabled = false; }
    }
}
