/*
 * Builds and shows the scrolling list of help rows, with booster, power-up and bubble sections,
 * each preceded by a header row. The list is built on the first Show and rebuilt whenever the
 * language changes, so its text follows the current language. Show hands the list to the
 * ScrollableItemsManager and opens the tweened panel. Close animates the panel out and then
 * destroys the whole object.
 */
using UnityEngine;
using System.Collections.Generic;
using Welrinor;
using System;
using static Google2u.Localization;



public class HelpScreenUIContent : MonoBehaviour
{
	/// <summary>
	/// Holds the rows of all sections, headers included; a Count of 0 marks the list as not yet
	/// built.
	/// </summary>
	List<ScrollableItem> bubbleItems = new List<ScrollableItem>();
	/// <summary>
	/// The order of these arrays fixes the order of rows within each section.
	/// </summary>
	private static readonly BoostType[] validPreLevelBoostTypes = new BoostType[] {BoostType.Arrow, BoostType.Paint, BoostType.PlusBalls};
	private static readonly BoostType[] validPowerupBoostTypes = new BoostType[] {BoostType.Bomb, BoostType.Magic, BoostType.Fireball, BoostType.Snake};
	private static readonly BubbleType[] validBubbleTypes = new BubbleType[] {BubbleType.BLACK_STONE, BubbleType.THUNDERBALL, BubbleType.STAR_BUBBLE, BubbleType.FROST_BUBBLE, BubbleType.STONE_BUBBLE, BubbleType.SKELETON_BUBBLE, BubbleType.MUSHROOM, BubbleType.SMILEY_BUBBLE};
	public PlaneTweener myTweener;
	public ScrollableItemsManager manager;

	/// <summary>
	/// Public so HelpScreenUI can call it; it falls back to a child PlaneTweener and hides the
	/// panel until Show.
	/// </summary>
	public void Awake()
	{
		if(this.myTweener == null)
		{
			this.myTweener = this.GetComponentInChildren<PlaneTweener>();
		}
		this.myTweener.gameObject.SetActive (false);
		// Removing before adding keeps one subscription even if Awake runs more than once.
		TextStrings.LanguageChanged -= InitializeNow;
		TextStrings.LanguageChanged += InitializeNow;
	}

	private void OnDestroy()
	{
		// Unsubscribes from the static event so it no longer calls into this destroyed object.
		TextStrings.LanguageChanged -= InitializeNow;
	}
	
	public void Show(HelpScreenUI.TabType tab)
	{
		Initialize ();
		switch (tab) {
		case HelpScreenUI.TabType.BALLS:
			manager._Show(bubbleItems);
			break;

		default:
			WelrinorLog.Error(this.gameObject.name + " Unknown tab type: "+tab);
			break;
		}
		this.myTweener.Show ();
	}
	
	public void Close()
	{
		if (this == null)
		{
			return;
		}
		if(this.myTweener != null)
		{
			// Destruction waits for the close animation; HelpScreenUI.Check then creates a fresh
			// copy on the next Show.
			this.myTweener.Close(()=>{DestroyImmediate(this.gameObject);});
		}
	}
		
	private void Initialize()
	{
		// Builds only once here; later rebuilds come from the LanguageChanged event.
		if (bubbleItems.Count == 0) {
			InitializeNow();
		}
	}

	private void InitializeNow()
	{
		// Clearing first stops a language change from appending a second copy of every row.
		this.bubbleItems.Clear ();



		this.bubbleItems.Add (new ScrollableItem () {
			sprite = null,
			text = TextStrings.Get(rowIds.ID_BOOSTER_TITLE),
			isHeader = true});
		
		foreach(BoostType type in validPreLevelBoostTypes)
		{
			// Locked boosts show the locked sprite and the unlock text followed by their
			// boostUnlockMap value instead of the boost description.
			this.bubbleItems.Add(new ScrollableItem(){
				sprite = Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(type)? WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(type) : WelrinorSingletonSafe<SpriteLoader>.Instance.boostButton.locked,
				text = Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(type)? type.GetDescription(): TextStrings.Get(rowIds.ID_UNLOCK_TEXT)+": "+ Welrinor.WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap[type],
				NameText = type.GetName()});
		}

		this.bubbleItems.Add (new ScrollableItem () {
			sprite = null,
			text = TextStrings.Get(rowIds.ID_POWERUPS),
			isHeader = true});		
		//LevelUp !
		this.bubbleItems.Add(new ScrollableItem(){
			sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevelUpIcon(),
			text = TextStrings.Get(rowIds.ID_LEVEL_UP_DESCRIPTION),
			NameText = TextStrings.Get(Google2u.Localization.rowIds.ID_LEVEL_UP)});
		
		foreach(BoostType type in validPowerupBoostTypes)
		{
			this.bubbleItems.Add(new ScrollableItem(){
				sprite = Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(type)? WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(type) : WelrinorSingletonSafe<SpriteLoader>.Instance.boostButton.locked,
				text = Welrinor.WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(type)? type.GetDescription(): TextStrings.Get(rowIds.ID_UNLOCK_TEXT)+": "+ Welrinor.WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap[type],
				NameText = type.GetName()});
		}
		


		this.bubbleItems.Add (new ScrollableItem () {
			sprite = null,
			text = TextStrings.Get(rowIds.ID_BUBBLES),
			isHeader = true});
		
		foreach(BubbleType type in validBubbleTypes)
		{
			this.bubbleItems.Add(new ScrollableItem(){
				sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBubbleSprite(type),
				text = NewBallHelper.GetBubbleHelp(type),
				NameText = NewBallHelper.GetBubbleName(type)
			});
		}
	}

	/// <summary>
	/// Joins every word except the last with no separator, for example "Fire Ball Bubble" gives
	/// "FireBall"; a single word is returned unchanged.
	/// </summary>
	private string SplitText(string text)
	{
		string singleString = string.Empty;

		string[] words = text.Split (' ');

		if (words.Length == 1)
			return text;

		for (int i=0; i<words.Length-1; i++) {
			singleString+=words[i];
		}

		return singleString;
	}

	/// <summary>
	/// Finds the last word equal to remove or secondRemove and joins the words before it with no
	/// spaces, for example "Big Red Bubble" with remove "Bubble" gives "BigRed"; text is returned
	/// unchanged if it is one word, has no match or matches only at index 0.
	/// </summary>
	private string SplitText(string text, string remove, string secondRemove = null)
	{
		string singleString = string.Empty;
		int removeIndex = 0;

		string[] words = text.Split (' ');

		if (words.Length == 1)
			return text;

		for (int i=0; i<words.Length; i++) {
			if(string.Equals(words[i], remove))
			{
				removeIndex = i;
			} else if (secondRemove != null && string.Equals(words[i], secondRemove)) {
				removeIndex = i;

			}
		} 

		if (removeIndex == 0) {
			return text;
		}

		for (int i=0; i<removeIndex; i++) {
			singleString+=words[i];
		}

		return singleString;
	}
	
}
