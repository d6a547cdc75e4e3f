/*
 * Each time this object is enabled, closes the popup canvas's leaderboard plane if a PopupCanvas
 * instance exists.
 */
using UnityEngine;
using Welrinor;

public class HideMogasLeaderboard : MonoBehaviour
{
	void OnEnable()
	{
		if (WelrinorSingletonSafe<PopupCanvas>.HasInstance) {
			WelrinorSingletonSafe<PopupCanvas>.Instance.mogasLeaderboardPlane.Close();
		}
	}
}
