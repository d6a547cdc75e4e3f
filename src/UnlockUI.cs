/*
 * Shows a popup that presents one item, either as a static icon through the BoostItem child or as
 * a Spine character animation. Each public method fills the title and description. For a locked
 * item it shows a "meet at level N" text; for an unlocked item it shows the item's name and plays
 * an unlock sound. It then calls Show, which picks icon or animation, cancels pending LeanTween
 * calls on this object, plays the open tween and may schedule an automatic Close. Close cancels
 * that timer, closes CharactersUI if one exists and hides the Spine object after the close tween.
 */
using UnityEngine;

using Spine.Unity;
using System;
using DG.Tweening;

using UnityEngine.UI;
using UI.SpriteUtility;

public class UnlockUI : Welrinor.WelrinorSingletonSafe<UnlockUI>
{
	public PlaneTweener myTweener;
	public G2UText titleText;
	public WelrinorText descriptionText;
	public const float CHARACTER_UI_OPEN_TWEEN_DELAY_MULTI = 0.6f;
	private RectTransform myRect;

	// Show-Hide from out sources - - - - - - - - - - - - - - - - -
	[SerializeField] private GameObject spineParentObject;
	[SerializeField] private SkeletonGraphic graphicsSpineAnim;
	[SerializeField] private GameObject shadowObj;
	[SerializeField] private WelrinorAudioSource welrinorAudioSource;
	[SerializeField] private RectTransform MinionShadow;
 
	public BoostItem boostItem;
	
	/// <summary>
	/// Shadow scales for the three minions, indexed in Show by minion number minus one.
	/// </summary>
	private Vector3[] minionShadowScale = new Vector3[] {new Vector3(1, 1, 1), new Vector3(1.1f, 1, 1), new Vector3(1.6f, 1, 1)};
	/// <summary>
	/// Seconds an auto-hiding popup stays open before Close runs.
	/// </summary>
	private const float maxLife = 10;
	/// <summary>
	/// Spine scale for each kind of creature. Bosses also use bossPos, and characters use charPos.
	/// </summary>
	float playableCharacterScale = 0.3f;
	float bossScale = 0.45f;
	float minibossScale = 0.275f;
	float minionScale = 0.3f;
	float bgAnimalScale = 0.45f;
	float rescuedAnimalScale = 2.5f;
	Vector2 animalPos = new Vector2(0, 85);
	Vector2 bossPos = new Vector2(0, 25);
	Vector2 defaultPos = new Vector2(0, 0);
	Vector2 charPos = new Vector2(0, 25);

	// timer and helper	functions - - - - - - - - - -
	void Awake ()
	{
		base.Awake();
		// The true argument finds the BoostItem even when its object is inactive, which is the
		// case after a Spine popup has been shown.
		boostItem = GetComponentInChildren<BoostItem>(true);
		myTweener.gameObject.SetActive(false); // MyAwake is too late
		myRect = GetComponent<RectTransform>();
	}
	
	public void UnlockAnimal(Animals toUnlock, bool autoHide = false)
	{
		bool playUnlockClip = false;
		// Auto text is switched off so the explicit title is not overwritten. The unlocked branch
		// switches it back on and refreshes it.
		titleText.autoSetText = false;
		boostItem.enabled = false;
        boostItem.GetComponent<UnityEngine.UI.Image>().sprite = SpriteLoader.Instance.GetAnimalIcon(toUnlock);
		// A locked animal shows its name and its level from animalUnlockMap; for example,
		// Bg_Creature_4 shows 78.
		if (!Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(toUnlock))
		{
			titleText.Set(toUnlock.GetName());
			descriptionText.Set(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_MEET_AT_LEVEL,Welrinor.WelrinorSingleton<UnlockManager>.Instance.animalUnlockMap[toUnlock]));
		}
		else
		{
			playUnlockClip = true;
			titleText.autoSetText=true;
			titleText.Refresh();
			descriptionText.Set(toUnlock.GetName());
		}
		// With isImage true the icon is shown and the Spine object is hidden.
		Show(null,true,autoHide,playUnlockClip);
	}

	public void UnlockBoost(BoostType toUnlock, bool autoHide = false)
	{	
		bool playUnlockClip = false;
		titleText.autoSetText = false;
		boostItem.enabled = true;
		boostItem.me =toUnlock;
		titleText.Set(toUnlock.GetName());
				 
		// A boost missing from boostUnlockMap takes the unlocked branch, so it shows its
		// description and plays the sound.
		if (!Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(toUnlock) && Welrinor.WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap.ContainsKey(toUnlock))
		{
			descriptionText.Set(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_MEET_AT_LEVEL,Welrinor.WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap[toUnlock]));
		}
		else
		{
			playUnlockClip = true;
			descriptionText.Set(toUnlock.GetDescription());
		}

		Show(null,true,autoHide,playUnlockClip);
	}
	
	public void UnlockCharacterTheme(CharacterTheme toUnlock, bool autoHide = false)
	{
		bool playUnlockClip = false;
		titleText.autoSetText = false;
		if (!Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(toUnlock) && Welrinor.WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap.ContainsKey(toUnlock))
		{
			titleText.Set(toUnlock.GetName());
			descriptionText.Set(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_MEET_AT_LEVEL,Welrinor.WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap[toUnlock]));
		}
		else
		{
			playUnlockClip = true;
			titleText.autoSetText=true;
			titleText.Refresh();
			descriptionText.Set(toUnlock.GetName());
		}
		// The Spine object is set up whichever branch ran, and before Show makes it visible.
		SetSpineObject(playableCharacterScale*Vector3.one, SpineLoader.Instance.GetSkeletonData(toUnlock), charPos, AnimName.GetIdleAnimation(toUnlock));
		Show(null, false, autoHide, playUnlockClip);
	}
	
	public void ShowDragonMeet(EnemyTheme toShow, string title, string desc, bool autoHide = false)
	{
		titleText.autoSetText = false;
		titleText.Set(title);
		descriptionText.Set(desc);
		// This path has no unlock check and no sound. Only the boss moves up to bossPos.
		bool isBoss = toShow == EnemyTheme.Boss;
		bool isMiniBoss = toShow == EnemyTheme.MiniBoss;
		Vector3 scale = (isBoss ? bossScale :  (isMiniBoss ? minibossScale : minionScale))*Vector3.one;
		Vector2 pos = isBoss ? bossPos : defaultPos;
		SetSpineObject(scale, SpineLoader.Instance.GetSkeletonData(toShow), pos, AnimName.GetIdleAnimation(toShow));
		Show(null, false, autoHide);
	}
	
	public void UnlockDragonTheme(EnemyTheme toUnlock, bool autoHide=false)
	{
		bool playUnlockClip = false;
		titleText.autoSetText = false;
		if (!Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(toUnlock) && Welrinor.WelrinorSingleton<UnlockManager>.Instance.dragonThemeUnlockMap.ContainsKey(toUnlock))
		{
			titleText.Set(toUnlock.GetName());
			descriptionText.Set(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_MEET_AT_LEVEL,Welrinor.WelrinorSingleton<UnlockManager>.Instance.dragonThemeUnlockMap[toUnlock]));
		}
		else
		{
			playUnlockClip = true;
			titleText.autoSetText=true;
			titleText.Refresh();
			descriptionText.Set(toUnlock.GetName());
		}
		
		bool isBoss = toUnlock == EnemyTheme.Boss;
		bool isMiniBoss = toUnlock == EnemyTheme.MiniBoss;
		Vector3 scale = (isBoss ? bossScale :  (isMiniBoss ? minibossScale : minionScale))*Vector3.one;
		
		SetSpineObject(scale, SpineLoader.Instance.GetSkeletonData(toUnlock), defaultPos, AnimName.GetIdleAnimation(toUnlock));
		// Compares the underlying enum values, so the result depends on the declared order of
		// EnemyTheme. When isMinion is false, Show leaves the shadow scale as it was.
		var isMinion = toUnlock <= EnemyTheme.Minion_Third ? true : false;
		// The minion's place picks the shadow scale. Minion_First to Minion_Third map to
		// minionShadowScale entries 0 to 2.
		Show(null, false, autoHide, playUnlockClip, isMinion, toUnlock - EnemyTheme.Minion_First + 1);
	}

	public void UnlockBabyBirdTheme(RescueBirdTheme toUnlock, bool autoHide = false)
	{
		bool playUnlockClip = false;
		titleText.autoSetText = false;
		if (!Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(toUnlock) && Welrinor.WelrinorSingleton<UnlockManager>.Instance.babyBirdThemeUnlockMap.ContainsKey(toUnlock))
		{
			titleText.Set(toUnlock.GetName());
			descriptionText.Set(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_MEET_AT_LEVEL,Welrinor.WelrinorSingleton<UnlockManager>.Instance.babyBirdThemeUnlockMap[toUnlock]));
		}
		else
		{
			playUnlockClip = true;
			titleText.autoSetText=true;
			titleText.Refresh();
			descriptionText.Set(toUnlock.GetName());
		}
		
		// Rescued birds use the large 2.5 scale at the default position.
		SetSpineObject(rescuedAnimalScale*Vector3.one, SpineLoader.Instance.GetSkeletonData(toUnlock), defaultPos, AnimName.GetIdleAnimation(toUnlock));
		Show(null, false, autoHide, playUnlockClip);
	}
	
	private void Show(Action onShow=null, bool isImage=false, bool autoHide=false, bool playUnlockClip = false, bool showMinionShadow = false, int minionNumber = 0)
	{
		// The icon and the Spine parent are switched in opposite directions, so exactly one of
		// them shows.
		boostItem.gameObject.SetActive(isImage);
		spineParentObject.SetActive (!isImage);
		gameObject.SetActive(true);
		
		// A minionNumber from 1 to 3 picks minionShadowScale[0] to [2]. Callers that pass 0 keep
		// the current scale.
		if(minionNumber >= 1 &&  showMinionShadow)
		{
			MinionShadow.localScale = minionShadowScale[minionNumber-1];
		}
		// An auto-hide still pending from the popup shown before is cancelled, so it cannot close
		// this one early.
		OnDisable();
		// The null check uses Unity's overloaded == and skips the callback if this object is
		// destroyed before the open tween ends.
		myTweener.Show(() => { if (this != null && onShow != null) { onShow(); } });
		if (autoHide)
		{
#pragma warning disable 0618
			// setUseEstimatedTime runs the delay on real time, so the popup still closes after
			// maxLife seconds while timeScale is 0.
			LeanTween.delayedCall(gameObject, maxLife, () => { 
				Close(); 
			}).setUseEstimatedTime(true);
#pragma warning restore 0618
		}
		if (playUnlockClip)
		{
			welrinorAudioSource.Play();	
		}
	}
	 
	private void SetSpineObject(Vector3 scale, SkeletonDataAsset skeletonDataAsset, Vector2 pos, string idleAnimation = "Idle", bool showShadow = true)
	{
		if (shadowObj != null)
		{
			shadowObj.SetActive(showShadow);
		}
		graphicsSpineAnim.rectTransform.anchoredPosition = pos;
		graphicsSpineAnim.transform.localScale = scale;
		graphicsSpineAnim.skeletonDataAsset = skeletonDataAsset;
		// Initialize(true) rebuilds the skeleton for the new data asset. It must come before
		// SetAnimation, whose AnimationState belongs to the rebuilt skeleton.
		graphicsSpineAnim.Initialize (true);
		graphicsSpineAnim.AnimationState.SetAnimation(0 /*track*/, idleAnimation, true /*loop*/);
	}

	public void Close()
	{
		// Unity's overloaded == makes this true once the component is destroyed, for example when
		// a delayed callback fires afterwards.
		if (this == null)
		{
			return;
		}

		// Cancels any pending auto-hide so it cannot call Close a second time.
		OnDisable();

		if (Welrinor.WelrinorSingletonSafe<CharactersUI>.HasInstance)
		{
			Welrinor.WelrinorSingletonSafe<CharactersUI>.Instance.CloseAll();
		}
		
		if (myTweener != null)
		{
			// The Spine object is hidden only after the close tween completes, so it stays visible
			// while the popup animates out.
			myTweener.Close(delegate { spineParentObject.SetActive(false); });
		}
	}

	private void OnDisable()
	{
#pragma warning disable 0618
		// Cancels every LeanTween call tied to this object. Unity also calls this method whenever
		// the object is disabled.
		LeanTween.cancel(gameObject);
#pragma warning restore 0618
	}
}
