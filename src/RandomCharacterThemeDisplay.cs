/*
 * Cycles the unlocked character themes in ThemeUI, switching about once per second while active.
 * Refresh() rebuilds the theme list from every CharacterTheme value except None and Random,
 * preloading skeleton data for each unlocked one. It then restarts the cycle at index 0. The array
 * overload instead collects unlocked, specific display items, which are only used again to hide
 * them on disable.
 */
using UnityEngine;
using System.Collections.Generic;
using Welrinor;
using System;

public class RandomCharacterThemeDisplay : WelrinorUpdater {
	const float DELTA_SWITCH = 1.0f;
	bool isFirst;
	float lastSwitch = -2; //special number to switch fast first time

	List<CharacterTheme> displayCharacters = new List<CharacterTheme>();
	List<CharacterThemeDisplayItem> displayItems = new List<CharacterThemeDisplayItem>();
	int index;

	public void Refresh(CharacterThemeDisplayItem[] mycharacters) {
		displayItems.Clear();
		foreach (var item in mycharacters) {
			// Null entries and locked or non-specific items are skipped.
			if (item != null && WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(item.me) && item.me.IsSpecific()) {
				item.SetCharacterItemScale(true);
				displayItems.Add(item);
			}
		}

		index = 0;
		isFirst = true;
	
		gameObject.SetActive(true);
	}

	public void Refresh() {
		displayCharacters.Clear();
		foreach (CharacterTheme cur in Enum.GetValues(typeof(CharacterTheme))) {
			if (cur == CharacterTheme.None || cur == CharacterTheme.Random) {
				continue;
			}
			if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(cur)) {
				WelrinorSingletonSafe<SpineLoader>.Instance.GetSkeletonData(cur);
				displayCharacters.Add(cur);
			}
		}

		//if there is only 1 display character, then just display that, no need for toggle
		if (displayCharacters.Count == 1) {
			WelrinorSingletonSafe<ThemeUI>.Instance.SetUnlockedCharacter(displayCharacters[0], true);
		}

		index = 0;
		isFirst = true;

		gameObject.SetActive(true);
	}

	void OnDisable() {
		base.OnDisable();
		for (int i = 0; i < displayItems.Count; ++i) {
			displayItems[i].gameObject.SetActive(false);
		}
	}

	protected override void WelrinorUpdate() {
		base.WelrinorUpdate();

		// With lastSwitch at -2 and Time.time at 0, 0 - (-2) = 2 > 1, so the first update switches
		// at once. Refresh does not reset lastSwitch, so later it waits for the usual second.
		if (Time.time - lastSwitch > DELTA_SWITCH) {
			Toggle();
		}
	}

	void Toggle() {
		// With zero or one character there is nothing to cycle.
		if (this == null || displayCharacters.Count <= 1) { return; }

		lastSwitch = Time.time;

		// The second argument is true only for the first character shown after a Refresh.
		WelrinorSingletonSafe<ThemeUI>.Instance.SetUnlockedCharacter(displayCharacters[index], isFirst && 0 == index);
		// Wraps around: with 3 characters the index runs 0, 1, 2, 0.
		index = (index + 1) % displayCharacters.Count;

		if (isFirst) {
			isFirst = false;
		}
	}
}
