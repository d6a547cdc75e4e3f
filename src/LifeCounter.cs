/*
 * Shows the player's life count on a WelrinorText, refreshing on ItemManager.LifeChanged and when
 * enabled. When lives increase, it fires the optional spawner with a count scaled to the gain, and
 * it blanks the label while lives are infinite.
 */
using Welrinor;
using UnityEngine;

[RequireComponent(typeof(WelrinorText))]
public class LifeCounter : MonoBehaviour
{
	private WelrinorText label;

	private int currentLife;

	public PrefabSpawner spawner;

	public bool showTotal;

	private void Awake()
	{
		label = GetComponent<WelrinorText>();
		// Removing before adding keeps at most one subscription for this handler.
		ItemManager.LifeChanged -= LifeChanged;
		ItemManager.LifeChanged += LifeChanged;
	}

	private void OnEnable()
	{
		Set();
	}

	private void OnDestroy()
	{
		ItemManager.LifeChanged -= LifeChanged;
	}

	private void LifeChanged()
	{
		if (currentLife != ItemManager.Lifes)
		{
			if (spawner != null && ItemManager.Lifes > currentLife)
			{
				// A gain of 1 gives 2, which is raised to 3; a gain of 4 gives 8; a gain of 7
				// gives 14, which is capped at 10.
				spawner.maxLife = Mathf.Clamp(2 * (ItemManager.Lifes - currentLife), 3, 10);
				spawner.Spawn();
			}
			Set();
		}
	}

	private void Set()
	{
		if (label != null && WelrinorSingleton<ItemManager>.HasInstance)
		{
			currentLife = WelrinorSingleton<ItemManager>.Instance.GetLife();
			if (showTotal)
			{
				label.Set(currentLife + "/" + ItemManager.CapOfLife);
			}
			else
			{
				label.Set(currentLife.ToString());
			}
			// Infinite life overrides whichever count was just written.
			if (WelrinorSingleton<ItemManager>.Instance.HasInfiniteLife)
			{
				label.Set(string.Empty);
			}
		}
	}
}
