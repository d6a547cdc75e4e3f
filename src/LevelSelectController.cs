/*
 * Drives the level map screen. It scales the map canvas, keeps the camera between minCam and
 * maxCam, and turns the touch scroller's position into camera moves. It also animates the level
 * indicator from the last visited level to a newly unlocked one and opens the play dialog. Other
 * code drives it through static flags such as NewUnlockedLevel, needShowPlayDialog and
 * needShowLevelsComplete, which Update polls each frame. Level buttons arrive from MapWorldManager
 * through callbacks, so positioning waits until the world holding a level has loaded. Scroll
 * positions are hundredths of a world unit, so a camera y of 12.5 is scroll 1250.
 */
using System.Collections;
using DG.Tweening;
using Welrinor;
using TMPro;
using UnityEngine;

public class LevelSelectController : MonoBehaviour
{
	/// <summary>
	/// Lower camera bound in world units, set by SetScaling. Both bounds also clamp the scroller
	/// after being multiplied by 100.
	/// </summary>
	public static float minCam;

	/// <summary>
	/// Upper camera bound, replaced by SetMaxCamByLevel once the lock level's button is found.
	/// </summary>
	public static float maxCam = 500f;

	/// <summary>
	/// Level the indicator starts from when it animates; -1 until set. UnlockingAnimations clamps
	/// it into 1..MAXLEVEL.
	/// </summary>
	public static int LastVisit = -1;

	/// <summary>
	/// Level the indicator should move to; -1 means no move is pending. Update sets it back to -1
	/// once the move has finished.
	/// </summary>
	public static int NewUnlockedLevel = -1;

	public static bool NewLevelRewardRecieved = true;

	public static bool FinishedMoveSquirrelIcon = true;

	public MoveMeManipulated lifeSpawnerIcon;

	public Transform lifeSpawnerIconParent;

	public static bool FinishedSetup = false;

	public PlaneTweener PlayMenuUI;

	public TweenMe lifeInfo;

	public TextMeshProUGUI LevelText;

	public TextMeshProUGUI highScoreText;

	public GameObject highScoreContainer;

	public GameObject[] HighestStars;

	/// <summary>
	/// QueuedLevel, QueuedStar and QueuedHighScore are filled by ShowPlayDialog, and Update reads
	/// them when it shows the dialog.
	/// </summary>
	public static int QueuedLevel;

	public static int QueuedStar;

	public static int QueuedHighScore;

	public static bool needShowPlayDialog = false;

	public GameObject SquirrelIcon;

	public static bool UsingLevelUp = false;

	public static bool needUpdateMoveSquirrelIcon = false;

	public static bool HasAnyExtraWorldToLoad = true;

	public static bool needShowLevelsComplete = false;

	public static bool IsSecondWitchAttack = false;

	public ComingSoonButton comingSoonButton;

	public Animation toPlayClick;

	private bool FinishedPositioning = false;

	public Transform MapCanvas;

	private TouchScroller myScroller;

	/// <summary>
	/// Offset added to a level's y when the camera bound is set per level; SetScaling replaces this
	/// default.
	/// </summary>
	private float maxCamDelta = -0.4f;

	private const float IpadGap = 0f;

	private const float IphoneGap = -1.1f;

	/// <summary>
	/// Scroll position applied last frame. float.MinValue means none has been applied yet, which
	/// lifts the per-frame limit once.
	/// </summary>
	private float prevY = float.MinValue;

	private float visibilityDelta;

	public GameObject PlayButtonLayover;

	public const int MAXLEVEL = 5000;

	public MapWorldManager worldManager;

	private const float ComingSoonGap = 1.8f;

	[SerializeField]
	private GameObject pfxHeartPlaced;

	public BranchPairSetup branchPairSetup;

	private const float GATE_GAP_MAX = 7.5f;

	private const float GATE_GAP_MIN = 5f;

	private const float CAM_Y_OFFSET = 1f;

	private bool setCamPosOnlyOnce = false;

	/// <summary>
	/// Camera y at the last visibility check. Visibility is rechecked only after the camera moves
	/// more than MIN_MOVE_VISIBILITY_CHECK away from it.
	/// </summary>
	private float lastCheckPosY;

	private const float MIN_MOVE_VISIBILITY_CHECK = 0.5f;

	/// <summary>
	/// In scroll units this is the 90 per frame that LateUpdate allows.
	/// </summary>
	private const float MAX_CAM_MOVE_PER_FRAME = 0.9f;

	private const float LEVEL_INDICATOR_SPEED = 1.7f;

	private void Awake()
	{
		myScroller = GetComponent<TouchScroller>();
		// On a first run with no unlock pending, the indicator starts at level 1; otherwise
		// LastVisit keeps its value from earlier visits.
		if (Welrinor.WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked == 1)
		{
			LastVisit = ((NewUnlockedLevel == -1) ? 1 : LastVisit);
		}
		HasAnyExtraWorldToLoad = true;
		WelrinorSingletonSafe<BgMusicManager>.Instance.PlayMapClip();
	}

	private void SetScaling()
	{
		float myLerpResolution = Welrinor.WelrinorUILib.GetMyLerpResolution(true);
		// The map shrinks as the resolution factor grows: a factor of 0 gives a scale of 0.99 and
		// a factor of 1 gives 0.75.
		float scale = 0.99f - 0.24f * myLerpResolution;
		MapCanvas.localScale = new Vector3(scale, scale, 1f);
		// 7.68002 is half of MapWorldManager.WORLD_Y_SIZE, so the lowest camera y depends on half
		// a scaled world. At scale 0.75, minCam is 5 - 5.76 - 0.8, about -1.56.
		minCam = 5f - 7.68002f * scale - 0.8f;
		maxCamDelta = Welrinor.WelrinorUILib.LerpResolution(IpadGap, IphoneGap);
		// A world stays visible while its y is within half a scaled world, plus the camera's
		// half-height (orthographicSize), plus 0.9 of the camera. That 0.9 equals the largest move
		// LateUpdate allows in one frame.
		visibilityDelta = 7.68002f * MapCanvas.localScale.y + Camera.main.orthographicSize + Mathf.Max(MAX_CAM_MOVE_PER_FRAME, MIN_MOVE_VISIBILITY_CHECK);
	}

	private void OnEnable()
	{
		myScroller.enabled = true;
		// Scaling runs before the camera is positioned, because MoveCam clamps with minCam and the
		// visibility check uses visibilityDelta.
		Clean();
		SetScaling();
		FinishedPositioning = false;
		setCamPosOnlyOnce = false;
		// If an indicator move was cut off by OnDisable stopping coroutines, Update restarts it on
		// the next frame.
		if (!FinishedMoveSquirrelIcon)
		{
			needUpdateMoveSquirrelIcon = true;
		}
		if (Application.isPlaying)
		{
			// Update does nothing until this is set.
			FinishedSetup = true;
		}
		SetMaxCam(WelrinorSingleton<UnlockManager>.Instance.GetCamLockLevel());
		WelrinorSingletonSafe<WelrinorLoading>.Instance.Hide();
	}

	private void Clean()
	{
		if (lifeSpawnerIcon != null)
		{
			lifeSpawnerIcon.gameObject.SetActive(false);
		}
		if (PlayButtonLayover != null)
		{
			PlayButtonLayover.SetActive(false);
		}
		if (PlayMenuUI != null)
		{
			PlayMenuUI.gameObject.SetActive(false);
		}
	}

	private void OnDisable()
	{
		StopAllCoroutines();
		Clean();
		// A queued play dialog is dropped instead of being shown on the next enable.
		needShowPlayDialog = false;
	}

	private void SetMaxCam(int level)
	{
		// Levels above MAXLEVEL are capped before the lookup.
		worldManager.GetLevelAsync(Mathf.Min(MAXLEVEL, level), delegate(SelectLevel lbp)
		{
			SetMaxCamByLevel(lbp, true);
		});
	}

	public void SetMaxCamByLevel(SelectLevel level, bool setMaxCamByWorld = false)
	{
		if (!(level == null))
		{
			if (!setMaxCamByWorld)
			{
				// Per-level bound: the button's y plus the device offset plus 1. The last level
				// gets 1.8 more for the coming-soon area.
				maxCam = level.transform.position.y + maxCamDelta + 1f;
				if (level.ID == MAXLEVEL)
				{
					maxCam += ComingSoonGap;
				}
			}
			else
			{
				// Per-world bound: three parents up from the level button is the world's root. The
				// camera may rise 7.5 to 5 units above it; Mathf.Lerp clamps the factor, so a
				// factor of 0 gives 7.5 and 1 gives 5.
				Transform worldRoot = level.transform.parent.parent.parent;
				maxCam = worldRoot.position.y + Mathf.Lerp(GATE_GAP_MAX, GATE_GAP_MIN, Welrinor.WelrinorUILib.GetMyLerpResolution(false));
			}
		}
	}

	private void Update()
	{
		if (!FinishedSetup)
		{
			return;
		}
		if (needShowLevelsComplete)
		{
			if (comingSoonButton != null)
			{
				comingSoonButton.FireClick();
			}
			needShowLevelsComplete = false;
		}
		if (needUpdateMoveSquirrelIcon)
		{
			// UnlockingAnimations clears this flag at once, so it starts only one time.
			StartCoroutine(UnlockingAnimations());
		}
		if (!FinishedPositioning)
		{
			if (NewUnlockedLevel == -1)
			{
				// Until the button's world has loaded, this branch runs every frame and requests
				// the level again.
				worldManager.GetLevelAsync(WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked, delegate(SelectLevel lbp)
				{
					SquirrelIcon.transform.position = lbp.transform.position;
					if (!setCamPosOnlyOnce)
					{
						setCamPosOnlyOnce = true;
						MoveCam(SquirrelIcon.transform.position.y + CAM_Y_OFFSET);
					}
					FinishedPositioning = true;
				});
			}
			else
			{
				if (!setCamPosOnlyOnce)
				{
					setCamPosOnlyOnce = true;
					// When the new level opens a world, the flag is cleared again. The camera then
					// follows the indicator every frame while it moves, instead of jumping once.
					if (NewUnlockedLevel % UnlockManager.WORLD_SIZE == 1)
					{
						setCamPosOnlyOnce = false;
						MoveCam(SquirrelIcon.transform.position.y + CAM_Y_OFFSET);
					}
					else
					{
						worldManager.GetLevelAsync(NewUnlockedLevel, delegate(SelectLevel lbp)
						{
							MoveCam(lbp.transform.position.y + CAM_Y_OFFSET);
						});
					}
				}
				// Positioning ends only when the indicator animation does. The new level then
				// becomes the last visited one and the pending move is cleared.
				FinishedPositioning = FinishedMoveSquirrelIcon;
				if (FinishedPositioning)
				{
					LastVisit = NewUnlockedLevel;
					NewUnlockedLevel = -1;
				}
			}
		}
		// The dialog waits for both setup and the indicator animation, so it never opens during a
		// move.
		if (!needShowPlayDialog || !FinishedSetup || !FinishedMoveSquirrelIcon)
		{
			return;
		}
		needShowPlayDialog = false;
		LevelText.text = QueuedLevel.ToString();
		highScoreText.text = LevelPlayerPrefs.GetScore(QueuedLevel).ToString();
		highScoreContainer.SetActive(highScoreText.text != "0");
		// Needs at least three entries in HighestStars. With QueuedStar 2, the first two stars
		// show and the third is hidden.
		for (int i = 0; i < 3; i++)
		{
			HighestStars[i].SetActive(i < QueuedStar);
		}
		PlayMenuUI.gameObject.SetActive(true);
		// The dialog is placed at the camera's height so it opens in view.
		PlayMenuUI.transform.position = new Vector3(PlayMenuUI.transform.position.x, Camera.main.transform.position.y, PlayMenuUI.transform.position.z);
	}

	private void MoveCam(float newposy, bool checkLoading = true)
	{
		// The scroller gets the unclamped target times 100; LateUpdate clamps it afterwards
		// against the same bounds.
		myScroller.scrollPosition.y = newposy * 100f;
		newposy = Mathf.Clamp(newposy, minCam, maxCam);
		Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, newposy, Camera.main.transform.position.z);
		if (checkLoading)
		{
			// LateUpdate passes false here, since it has just run this check itself.
			HasAnyExtraWorldToLoad = NeedAnyWorldIdToLoad();
		}
		// Example: if the last check was at 10 and the camera is now at 10.4, there is no recheck.
		// At 10.6 the worlds are rechecked and 10.6 becomes the new reference.
		float moved = Mathf.Abs(lastCheckPosY - newposy);
		if (moved > MIN_MOVE_VISIBILITY_CHECK)
		{
			lastCheckPosY = newposy;
			CheckWorldVisibility();
		}
	}

	private void CheckWorldVisibility()
	{
		foreach (MapWorld world in WelrinorSingletonScene<MapWorldManager>.Instance.worlds.Values)
		{
			world.SetVisibility(IsWorldPositionVisible(world.transform.position.y));
		}
	}

	private float GetWorldPosition(int worldId)
	{
		// At scale 0.75, id 3 sits 2 × 15.36004 × 0.75, about 23.04 units, above the manager.
		return (worldId - 1) * MapWorldManager.WORLD_Y_SIZE * MapCanvas.localScale.y + WelrinorSingletonScene<MapWorldManager>.Instance.transform.position.y;
	}

	private bool IsWorldIdVisible(int worldId)
	{
		return IsWorldPositionVisible(GetWorldPosition(worldId));
	}

	private bool IsWorldPositionVisible(float worldPosY, float addDelta = 0f)
	{
		return Mathf.Abs(worldPosY - Camera.main.transform.position.y) < visibilityDelta + addDelta;
	}

	private IEnumerator UnlockingAnimations()
	{
		needUpdateMoveSquirrelIcon = false;
		FinishedMoveSquirrelIcon = false;
		if (SquirrelIcon != null)
		{
			// A LastVisit of -1 becomes level 1.
			LastVisit = Mathf.Clamp(LastVisit, 1, MAXLEVEL);
			SelectLevel LastButton = null;
			worldManager.GetLevelAsync(LastVisit, delegate(SelectLevel lbp)
			{
				LastButton = lbp;
			});
			// The world is registered before its callback runs, so once IsLevelLoaded is true,
			// LastButton has been set.
			while (!worldManager.IsLevelLoaded(LastVisit))
			{
				yield return null;
			}
			if (SquirrelIcon != null && LastButton != null)
			{
				SquirrelIcon.transform.position = LastButton.transform.position;
			}
			// The indicator waits until the ad popup allows it to move.
			yield return new WaitUntil(WelrinorSingletonScene<ShowAdPopup>.Instance.CanMoveLevelIndicator);
			StartCoroutine(MovingIcon());
		}
	}

	private IEnumerator MovingIcon()
	{
		yield return new WaitForSeconds(0.2f);
		yield return new WaitUntil(TouchScroller.IsEnabled);
		WelrinorLog.Info("MovingIcon on map to: " + NewUnlockedLevel);
		// Values out of range, including -1, skip the move and only mark the animation finished.
		if (NewUnlockedLevel >= 1 && NewUnlockedLevel <= MAXLEVEL)
		{
			SelectLevel NewButton = null;
			worldManager.GetLevelAsync(NewUnlockedLevel, delegate(SelectLevel lbp)
			{
				NewButton = lbp;
			});
			while (!worldManager.IsLevelLoaded(NewUnlockedLevel))
			{
				yield return null;
			}
			float distance = Vector2.Distance(NewButton.transform.position, SquirrelIcon.transform.position);
			// The duration grows with distance at 1.7 units per second, is held between 0.4 and 4
			// seconds, and is then scaled by DelayMulti. So 3.4 units take 2 seconds, and 0.34
			// units take 0.4.
			float moveTime = Mathf.Clamp(distance / LEVEL_INDICATOR_SPEED, 0.4f, 4f) * DelayMulti();
			MovingQueue movingQueue = SquirrelIcon.GetComponent<MovingQueue>();
			movingQueue.moveTo(NewButton.transform.position, moveTime);
			yield return new WaitForSeconds(moveTime + 0.3f);
		}
		yield return new WaitUntil(TouchScroller.IsEnabled);
		// Once this is set, Update can finish positioning and open a queued dialog.
		FinishedMoveSquirrelIcon = true;
	}

	public void PlayGame()
	{
		PlayButtonLayover.SetActive(true);
		toPlayClick.Play();
		StartCoroutine(PlayGameCorountine());
	}

	private float DelayMulti()
	{
		// Every delay in this class is stretched by 1.8 when this runtime check returns true.
		if (Welrinor.WelrinorLibSetting.IsAmazonUndergroundRuntime())
		{
			return 1.8f;
		}
		return 1f;
	}

	private IEnumerator PlayGameCorountine()
	{
		yield return new WaitForSeconds(0.1f * DelayMulti());
		GlobalData.SetCurrentLevel(QueuedLevel);
		// With no lives left, no life is spent and the life shop opens instead of the level
		// loading.
		if (ItemManager.Lifes > 0)
		{
			WelrinorSingleton<ItemManager>.Instance.SpendLife(1);
			// The clone is placed under lifeSpawnerIconParent at the template's own position, so
			// the copy starts where the template sits.
			MoveMeManipulated lifeIconMover = Object.Instantiate(lifeSpawnerIcon);
			lifeIconMover.transform.SetParent(lifeSpawnerIconParent, false);
			lifeIconMover.transform.position = lifeSpawnerIcon.transform.position;
			WelrinorSingletonSafe<PopupCanvas>.Instance.mogasLeaderboardPlane.Close();
			lifeIconMover.Show(delegate
			{
				// This callback can run after the controller is destroyed; Unity's null check on
				// destroyed objects stops a coroutine from starting then.
				if (this != null)
				{
					StartCoroutine(LoadLevel(lifeIconMover.transform.GetChild(0).gameObject));
				}
			});
			// DelayMulti is added here rather than multiplied, giving 2.75 + travelTime + 1
			// normally.
			yield return new WaitForSeconds(2.75f + lifeIconMover.travelTime + DelayMulti());
		}
		else
		{
			WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.LIFE_SHOP);
		}
		yield return new WaitForSeconds(0.3f * DelayMulti());
		// PlayButtonLayover stays active from PlayGame until this line.
		PlayButtonLayover.SetActive(false);
	}

	private IEnumerator LoadLevel(GameObject enableObj)
	{
		enableObj.SetActive(true);
		yield return new WaitForSeconds(0.75f * DelayMulti());
		WelrinorSingletonSafe<WelrinorLoading>.Instance.ShowLevelLoadingEffect(5);
	}

	public void ClosePlayDialog()
	{
		lifeInfo.CloseDisable();
		// The dialog is deactivated only after its close animation calls back.
		PlayMenuUI.Close(delegate
		{
			PlayMenuUI.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// This is static, so callers need no instance. It only queues the level, clamped to
	/// 1..MAXLEVEL; Update shows the dialog once setup and the indicator move are done.
	/// </summary>
	public static void ShowPlayDialog(int level)
	{
		needShowPlayDialog = true;
		QueuedLevel = Mathf.Clamp(level, 1, MAXLEVEL);
		QueuedStar = LevelPlayerPrefs.GetStar(QueuedLevel);
		QueuedHighScore = LevelPlayerPrefs.GetScore(QueuedLevel);
	}

	private void LateUpdate()
	{
		if (!FinishedPositioning)
		{
			return;
		}
		// Runs only when the scroller has moved since the last applied position.
		if (myScroller.scrollPosition.y != prevY)
		{
			float scrollY = Mathf.Clamp(myScroller.scrollPosition.y, minCam * 100f, maxCam * 100f);
			if (prevY != float.MinValue)
			{
				// Limits a frame's change to 90 scroll units, which is 0.9 camera units: from
				// 1000, a jump to 1200 becomes 1090.
				scrollY = Mathf.Clamp(scrollY, prevY - 90f, prevY + 90f);
			}
			myScroller.scrollPosition = new Vector2(0f, scrollY);
			TouchScroller.EnableFlip = true;
			// Scrolling is applied only when no visible world near the view is still loading.
			if (!NeedAnyWorldIdToLoad())
			{
				MoveCam(myScroller.scrollPosition.y / 100f, false);
				prevY = myScroller.scrollPosition.y;
				return;
			}
			TouchScroller.EnableFlip = false;
			// Otherwise the scroller is pulled back to the camera and prevY is kept, so the same
			// scroll is tried again next frame while loading goes on.
			myScroller.scrollPosition.y = Mathf.Clamp(Camera.main.transform.position.y * 100f, minCam * 100f, maxCam * 100f);
			Debug.LogWarning("Locking Camera, rejecting scroll");
		}
	}

	private bool NeedAnyWorldIdToLoad()
	{
		// This rounds to the world in view, counted from 0 as MapWorldManager counts worlds. At
		// scale 0.75, scroll 2304 gives 23.04 / 11.52 + 0.5, which is 2.
		int worldInView = (int)(myScroller.scrollPosition.y / 100f / MapWorldManager.WORLD_Y_SIZE / MapCanvas.localScale.y + 0.5f);
		bool result = false;
		for (int i = -1; i < 2; i++)
		{
			// Level index*20 is the last level of world index, counted from 1, so index worldInView + 1 is
			// the world in view and the two before it are the worlds below. Index 0 and below map
			// to level 1.
			int lastLevel = Mathf.Max(1, (worldInView + i) * UnlockManager.WORLD_SIZE);
			if (!worldManager.IsLevelLoaded(lastLevel))
			{
				if (IsWorldIdVisible(worldInView + i))
				{
					result = true;
				}
				// All three worlds are requested, but only visible ones block scrolling.
				worldManager.GetLevelAsync(lastLevel);
			}
		}
		return result;
	}
}
