/*
 * Updates the life display every tick. While lives are infinite, it shows the remaining infinite
 * time and an infinite icon or symbol. Otherwise it shows the life count and either a "full" label
 * or the refill countdown, and it credits lives the timer event has made ready.
 */
using Google2u;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class LifeTimer : WelrinorUpdater
{
	public WelrinorText lifeCountText;

	public UnicodeManualText lifeTimerText;

	public Image heartIcon;

	public Image infiniteImg;

	public Sprite normalIcon;

	public Sprite infiniteIcon;

	private const string INFINITY = "∞";

	private bool isFull;

	private string EVENT_LIFE_TIMER
	{
		get
		{
			return ItemManager.EVENT_LIFE_TIMER;
		}
	}

	private void AddLifesFromTimer()
	{
		int readyLives = WelrinorSingleton<WelrinorEventManager>.Instance.GetReadyCount(EVENT_LIFE_TIMER, 0);
		if (readyLives > 0)
		{
			WelrinorSingleton<ItemManager>.Instance.AddLife(readyLives, true, false);
		}
	}

	protected override void WelrinorUpdate()
	{
		base.WelrinorUpdate();
		// Returns early, so no lives are added from the timer while lives are infinite.
		if (WelrinorSingleton<ItemManager>.Instance.HasInfiniteLife)
		{
			lifeTimerText.SetPlain(WelrinorSingleton<ItemManager>.Instance.GetInfiniteTimeRemaining().ToWelrinorString());
			// With both icons assigned, the icon changes and the count is blanked; otherwise the
			// text shows the infinity symbol.
			if (heartIcon != null && infiniteIcon != null)
			{
				if (infiniteImg != null)
				{
					infiniteImg.gameObject.SetActive(true);
				}
				heartIcon.sprite = infiniteIcon;
				if (lifeCountText != null)
				{
					lifeCountText.Set(string.Empty);
				}
			}
			else if (lifeCountText != null)
			{
				lifeCountText.Set(INFINITY);
			}
			return;
		}
		if (heartIcon != null && normalIcon != null)
		{
			heartIcon.sprite = normalIcon;
		}
		if (lifeCountText != null)
		{
			lifeCountText.Set(WelrinorSingleton<ItemManager>.Instance.GetLife().ToString());
			if (infiniteImg != null)
			{
				infiniteImg.gameObject.SetActive(false);
			}
		}
		if (WelrinorSingleton<ItemManager>.Instance.IsLifeFull())
		{
			lifeTimerText.SetUnicode(TextStrings.Get(Localization.rowIds.ID_FULL));
			isFull = true;
		}
		else
		{
			// When lives first drop below full, the timer event is reset, so the refill countdown
			// starts fresh and not from time spent while full.
			if (isFull)
			{
				isFull = false;
				WelrinorSingleton<WelrinorEventManager>.Instance.ResetEvent(EVENT_LIFE_TIMER);
			}
			// Each ready timer tick adds one life through ItemManager, and this check runs every
			// update.
			AddLifesFromTimer();
			lifeTimerText.SetPlain(WelrinorSingleton<WelrinorEventManager>.Instance.GetTimeRemaining(EVENT_LIFE_TIMER).ToWelrinorString());
		}
	}
}
