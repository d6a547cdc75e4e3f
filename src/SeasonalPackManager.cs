/*
 * Decides whether the Christmas season is on, counts down to its end, and stores a purchased flag
 * per seasonal pack in ObscuredPrefs. The season runs from 21 November to 4 January, or always
 * when the test flag is set. Independence is never active.
 */
using UnityEngine;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class SeasonalPackManager : WelrinorSingleton<SeasonalPackManager> {

	public enum PackType { 
		NONE, 
		WELCOME, 
		PREMIUM, 
		INDEPENDENCE, 
		CHRISTMAS 
	};

	const int JAN_END_DATE = 4; 
	const int NOV_START_DATE = 21;

	public bool IsChristmas {
		get {
			return AppConfig.TEST_CHRISTMAS || IsChristmasFunc();
		}
	}

	bool IsChristmasFunc() {
		DateTime d = DateTime.Now;
		if (d.Month == 12) {
			return true;
		}

		if (d.Month == 1 && d.Day <= JAN_END_DATE) {
			return true;
		}

		if (d.Month == 11 && d.Day >= NOV_START_DATE) {
			return true;
		}

		return false;
	}

	public TimeSpan GetChristmasSaleTimeRemaining() {
		// In January the sale ends on the 5th of the same year; in November or December it ends on
		// 5 January of the next year.
		int nextYear = DateTime.Now.Month == 1 ? DateTime.Now.Year : DateTime.Now.Year + 1;
		DateTime endsOn = new DateTime(nextYear, 1, 5);
		return endsOn - DateTime.Now;
	}

	public bool IsIndependence {
		get {
			return false;
		}
	}

	public string GetSaleTimeRemaining(PackType pack) {
		// Every pack other than Christmas, or any pack outside the season, gets an empty string.
		if (IsChristmas && pack == PackType.CHRISTMAS) {
			return GetChristmasSaleTimeRemaining().ToWelrinorString();
		}

		return string.Empty;
	}

	public bool IsPackPurchased(PackType pack) {
		// A pack never marked as purchased reads as false.
		return ObscuredPrefs.GetBool(GetPPKey(pack), false);
	}

	public void SetPackPurchased(PackType pack) {
		ObscuredPrefs.SetBool(GetPPKey(pack), true);
	}

	string GetPPKey(PackType pack) {
		switch(pack) {
		case PackType.WELCOME:
			return "WelcomePurchased";
		case PackType.PREMIUM:
			return "PremiumPurchased";
		case PackType.INDEPENDENCE:
			return "IndependencePurchased";
		case PackType.CHRISTMAS:
			return "ChristmasPurchased";
		}
		
		// NONE and any other value log an error and share this fallback key.
		WelrinorLog.Error("SeasonalPackManager.GetPPKey : Unknown pack: " + pack);
		return "PackPurchased";
	}

}
