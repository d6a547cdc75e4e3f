/*
 * Runs the level-up purchase and then applies its effect. A click opens the buy dialog and pauses
 * touch input until one second after the dialog closes. Once level-up is in use, every frame tops
 * the remaining shots up to the controller's minimum and makes sure a booster bubble is waiting.
 */
using System.Collections;
using System.Collections.Generic;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpButton : WelrinorButtonInteractable
{
	/// <summary>
	/// Bomb and Magic are always included; Fireball and Snake are added only once unlocked.
	/// </summary>
	private List<int> ValidBoosters;

	public GameplayController controller
	{
		get
		{
			return WelrinorSingletonScene<GameplayController>.Instance;
		}
	}

	private int minBalls
	{
		get
		{
			return controller.LevelUpMinBalls;
		}
	}

	protected override void OnClick()
	{
		base.OnClick();
		// A purchase can only start during active play and only while level-up is not already in
		// use.
		if (!LevelSelectController.UsingLevelUp && controller.IsGameActive())
		{
			IWelrinorDialog welrinorDialog = WelrinorSingleton<BuyDialog>.Instance.BuyItem(WelrinorSingleton<BuyDialog>.Instance.GetProbableLevelUpSku(), null, null, true, "LevelUpButton");
			if (welrinorDialog != null)
			{
				controller.IsGameTouchActive = false;
				// If BuyItem returns no dialog, touch input is left unchanged.
				controller.RefreshLevelUpMinBalls();
				welrinorDialog.SubscribeClosed(delegate
				{
					StartCoroutine(ActivateScreen());
				});
			}
		}
	}

	private IEnumerator ActivateScreen()
	{
		yield return new WaitForSeconds(1f);
		controller.IsGameTouchActive = true;
	}

	private void Start()
	{
		ValidBoosters = new List<int>();
		ValidBoosters.Add((int)BubbleType.Bomb);
		ValidBoosters.Add((int)BubbleType.Magic);
		if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Fireball))
		{
			ValidBoosters.Add((int)BubbleType.Fireball);
		}
		if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Snake))
		{
			ValidBoosters.Add((int)BubbleType.Snake);
		}
	}

	private void Update()
	{
		// Runs each frame, so a shot count below minBalls, or a waiting ball that is not a
		// booster, is corrected on the next frame.
		if (LevelSelectController.UsingLevelUp && controller.IsGameTouchable())
		{
			button.interactable = false;
			if (controller.RemainBubbleShoot < minBalls)
			{
				controller.RemainBubbleShoot = minBalls;
			}
			if (!controller.HasWaitingBoostBall(ValidBoosters))
			{
				controller.ConvertWaitingToBoostBubble(WelrinorRandom.pickRandom(ValidBoosters));
			}
		}
	}
}
