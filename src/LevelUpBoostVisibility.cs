/*
 * Shows the level-up boost panel mid-level for players LevelUpMonitor marks as eligible. A delayed
 * call records eligibility and the shots available at the start. Each update shows the panel once
 * the remaining shots fall to half of that start value, and hides it again when the game is no
 * longer active.
 */
using System;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpBoostVisibility : WelrinorUpdater
{
	public TweenMe content;

	[SerializeField]
	private Image levelUpImg;

	[SerializeField]
	private Image buttonImage;

	[SerializeField]
	private Material matLocked;

	[SerializeField]
	private Material matUnlocked;

	[SerializeField]
	private WelrinorAudioSource audioSource;

	private bool canShowLevelUp;

	private const float MAX_ADD_PERCENT = 0.75f;

	private bool ishiding;

	/// <summary>
	/// Used until the delayed call in Start reads the real starting shot count.
	/// </summary>
	private int origBubble = 50;

	public GameplayController controller
	{
		get
		{
			return WelrinorSingletonScene<GameplayController>.Instance;
		}
	}

	private void Awake()
	{
		content.gameObject.SetActive(false);
		// The whole object is turned off for levels GlobalData rejects.
		base.gameObject.SetActive(GlobalData.IsValidLevel());
	}

	private void Start()
	{
		// Until this runs after one second, canShowLevelUp stays false, so Show cannot fire early.
		LeanTween.delayedCall(base.gameObject, 1f, (Action)delegate
		{
			if (GlobalData.IsValidLevel())
			{
				canShowLevelUp = WelrinorSingleton<LevelUpMonitor>.Instance.CheckLevelUpPopup(GlobalData.GetCurrentLevel());
				if (controller)
				{
					origBubble = controller.RemainBubbleShoot;
				}
			}
		});
		levelUpImg.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevelUpIcon();
		Hide();
	}

	private void Hide()
	{
		audioSource.Stop();
		ishiding = false;
		levelUpImg.GetComponent<Animator>().enabled = false;
		levelUpImg.GetComponent<Button>().enabled = false;
		levelUpImg.material = matLocked;
		buttonImage.material = matLocked;
		content.gameObject.SetActive(false);
		levelUpImg.transform.localEulerAngles = Vector3.zero;
		levelUpImg.transform.localScale = Vector3.one;
	}

	public void Show()
	{
		audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.LevelUpBoostSound, 1f, false);
		levelUpImg.GetComponent<Animator>().enabled = true;
		levelUpImg.GetComponent<Button>().enabled = true;
		levelUpImg.material = matUnlocked;
		buttonImage.material = matUnlocked;
		content.gameObject.SetActive(true);
	}

	private void OnDestroy()
	{
		// Cancels the pending delayed call so it cannot run on a destroyed object.
		LeanTween.cancel(base.gameObject);
	}

	protected override void WelrinorUpdate()
	{
		base.WelrinorUpdate();
		// With 30 starting shots the panel appears at 15 or fewer. The check for an inactive panel
		// keeps Show and its sound from repeating every frame.
		if (canShowLevelUp && !content.gameObject.activeSelf && controller.IsGameTouchable() && controller.RemainBubbleShoot <= origBubble / 2f)
		{
			Show();
		}
		else if (content.gameObject.activeSelf && !controller.IsGameActive() && !ishiding)
		{
			Hide();
		}
	}
}
