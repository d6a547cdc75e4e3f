/*
 * Places a closed wall on the map gate whose index is the first locked region or the region being
 * unlocked. The wall's label shows the world's level threshold, or a coming-soon text when that
 * threshold equals the top level. If this gate is the one unlocking, the gate hands an opening
 * routine to the ad popup. Once run, the routine swaps the wall for a gate-opening object, marks
 * the gate open and calls the action the popup returned.
 */
using System.Collections;
using static Google2u.Localization;
using Welrinor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GateItem : MonoBehaviour {

	public int myIndex;

	private System.Action onUnlock;
	public void SetMyIndex(int index)
	{
		myIndex = index;

		SetClosedGateWall();
	}

	private bool isOpen;

	private void SetClosedGateWall()
	{
		if(WelrinorSingleton<UnlockManager>.Instance.GetFirstLockedGateRegion() == myIndex || WelrinorSingleton<UnlockManager>.Instance.GetUnlockingGateRegion() == myIndex)
		{
			if(!isOpen)
			{
				GameObject wall = Instantiate(WelrinorSingletonSafe<SpriteLoader>.Instance.effects.gateWall);

				wall.transform.SetParent (transform, false);
				wall.SetActive(true);

				TextMeshPro worldText = GetComponentInChildren<TextMeshPro>();
				if(worldText != null)
				{
					// Example: index 2 gives a threshold of 3 * WORLD_SIZE.
					int worldValue = (myIndex + 1) * UnlockManager.WORLD_SIZE;
					worldText.text = (worldValue == LevelSelectController.MAXLEVEL) ? TextStrings.Get(rowIds.ID_COMING_SOON) : TextStrings.GetFmt(rowIds.ID_WORLD_UNLOCK, (myIndex + 1) * UnlockManager.WORLD_SIZE);
					// This nested child is shown only when the threshold equals MAXLEVEL.
					transform.GetChild(0).GetChild(0).GetChild(2).gameObject.SetActive(worldValue == LevelSelectController.MAXLEVEL);
				}

				if(WelrinorSingleton<UnlockManager>.Instance.AmUnlocking(myIndex))
				{
					// The action returned by the popup is kept and invoked at the end of
					// OpenGateWall.
					onUnlock = WelrinorSingletonScene<ShowAdPopup>.Instance.SetUnlockingFunction(() => 
						{
							StartCoroutine(OpenGateWall(wall));
							
							return;
						});
				}
			}
		}

	}

	IEnumerator OpenGateWall (GameObject wall)
	{
		yield return new WaitForSeconds(1.0f);

		GameObject gateObj = Instantiate(Resources.Load("GateOpening")) as GameObject;

		gateObj.transform.SetParent(transform, false);

		yield return new WaitForSeconds(0.2f);

		wall.SetActive(false);

		yield return new WaitForSeconds(0.4f);

		gateObj.GetComponentInChildren<Animator>().enabled = false;
		
		isOpen = true;

		if(onUnlock != null)
			onUnlock();
	}

	/// <summary>
	/// Disabling the gate stops a pending opening and turns TouchScroller back on.
	/// </summary>
	private void OnDisable()
	{
		StopAllCoroutines();
		TouchScroller.Enabled = true;
	}
}
