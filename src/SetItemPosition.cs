/*
 * Positions an item vertically on enable by setting its RectTransform bottom offset from the most
 * likely gold SKU.
 */
using UnityEngine;
using Welrinor;

public class SetItemPosition : MonoBehaviour {	
	public SetItemPosition() {
	}
	
	void OnEnable() {
		RectTransform rectT = GetComponent<RectTransform>();
		rectT.offsetMin = new Vector2(rectT.offsetMin.x, GetY());
	}
	
	float GetY() {
		switch(WelrinorSingleton<BuyDialog>.Instance.GetProbableGoldSku()) {
			case "GemSmall":
				return 262;
			case "GemMedium":
				return 262;
			case "GemLarge":
				return 75;
			case "GemExtraLarge":
				return -110;
			case "GemExtraExtraLarge":
				return -340;
		}
		
		// Unknown SKUs fall back to the same offset as GemExtraLarge.
		return -110;
	}
}
