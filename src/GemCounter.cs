/*
 * Text that shows the gem count and, on each GemsChanged event, tweens the shown number from the
 * last value to the new one. origValue holds the target of the last tween, so changes are counted
 * from there.
 */
using UnityEngine;

public class GemCounter : WelrinorText
{
	private int origValue;

	private void Awake()
	{
		base.Awake();
		ItemManager.GemsChanged -= GemsChanged;
		ItemManager.GemsChanged += GemsChanged;

		origValue = ItemManager.Gems;
		this.Set(origValue.ToString());
	}

	private void Start()
	{
		origValue = ItemManager.Gems;
		this.Set(origValue.ToString());
	}

	private void OnDestroy()
	{
		ItemManager.GemsChanged -= GemsChanged;
	}

	private void GemsChanged()
	{
		if(ItemManager.Gems != origValue)
		{
			RefreshCounter();
		}
	}
	
	private float GetTime(int oldVal, int newVal)
	{
		// The duration is the difference divided by 100, clamped to 0.5–3 s: a gain of 150 takes
		// 1.5 s, a gain of 20 takes 0.5 s, and a loss gives a negative value that becomes 0.5 s.
		return Mathf.Min(3, Mathf.Max(0.5f, (newVal - oldVal) / 100.0f));
	}
	
	private void RefreshCounter()
	{
		if(this == null) return;
		// Cancelling first stops an older tween from writing over the new one.
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, (val)=>
		{
			Set(((int)val).ToString());
		}, origValue, ItemManager.Gems, GetTime(origValue, ItemManager.Gems)).setUseEstimatedTime(true);
		origValue = ItemManager.Gems;
	}
}
