/*
 * Displays the current life cap each time the text is enabled.
 */
using UnityEngine;

public class MaxLifeCounter : WelrinorText
{
	void OnEnable()
	{
		Set(ItemManager.CapOfLife.ToString());
	}
}
