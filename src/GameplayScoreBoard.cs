/*
 * Drives the score panel from the GameplayController. Initialize places the three star flags along
 * the bar, sets the bar's range to the third target and fills the stars already passed. While the
 * panel is enabled, a throttled update every 0.05 s reacts to score changes by unlocking newly
 * passed stars, moving the bar and rewriting the text. prevScore is reset to -1 so the first
 * update after Initialize always refreshes.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class GameplayScoreBoard : MonoBehaviour, IUpdate {

	private const float STAR_X_POS_END = 490.0f;

	public GameplayController controller;
	public WelrinorText scoreText;
	public GameObject[] StarTargetFlags;
	public Sprite fillStar;
	public Sprite emptyStar;
	public ProgressBar_Controller progressBar;
	
	private int[] StarTargetScores { get { return controller.StarTargets; } }
	
	private int prevScore = -1;

	private int CurrentScore { get { return controller.CurrentScore; } }
	private bool[] starsUnlocked = new bool[3];
	
	public void Initialize()
	{
		prevScore = -1;
		
		// We multiply by 1.05f so that the score where the third star should go does not get squished against the score popup.
		float max_score = StarTargetScores[2] * 1.05f;

		// Assign X-values based on max score
		RectTransform rt;
		for (int i = 0; i < 2; i++)
		{
			rt = StarTargetFlags[i].GetComponent<RectTransform>();
			// Example: with targets 1000, 2000 and 4000, max_score is 4200, so the first flag sits
			// at 1000 / 4200 * 490 + 50 ≈ 166.7; the third flag is placed at a fixed 466 below.
			rt.anchoredPosition = new Vector2(StarTargetScores[i] / max_score * STAR_X_POS_END + 50, rt.anchoredPosition.y);
		}

		rt = StarTargetFlags[2].GetComponent<RectTransform>();
		rt.anchoredPosition = new Vector2(466, rt.anchoredPosition.y);

		progressBar.CurValue = 0;
		progressBar.MaxRange = StarTargetScores[2];

		// Toggle stars emptyness
		for (int i = 0; i < 3; i++)
		{
			starsUnlocked[i] = false;
			StarTargetFlags[i].GetComponent<Image>().sprite = emptyStar;
			StarTargetFlags[i].GetComponent<Animation>().Stop();
		}

		for (int j = 0; j < 3; j++)
		{
			// The test is strictly greater, so a score equal to a target leaves that star empty;
			// filled stars are tilted and empty ones are dropped to y = -16.
			bool bulb = (CurrentScore > StarTargetScores[j]);

			starsUnlocked[j] = bulb;

			StarTargetFlags[j].GetComponent<Image>().sprite = bulb ? fillStar : emptyStar;

			StarTargetFlags[j].transform.localEulerAngles = bulb ? new Vector3(0, 0, -19.716f) : Vector3.zero;
			
			RectTransform tr = StarTargetFlags[j].GetComponent<RectTransform>();
			
			tr.anchoredPosition = new Vector2(tr.anchoredPosition.x, bulb ? tr.anchoredPosition.y : -16);
			
			StarTargetFlags[j].GetComponent<Animation>().Stop();
		}
	}

	private int? updaterIndex = null;
	protected void OnEnable()
	{
		// The handle returned by Register is kept so OnDisable can hand it to DeRegister, whose
		// result is stored back.
		updaterIndex = WelrinorUpdateManager.Register(instance: this, interval: 0.05f);
	}

	protected void OnDisable()
	{
		updaterIndex = WelrinorUpdateManager.DeRegister(updaterIndex);
	}

	void IUpdate.WelrinorUpdate()
	{
		if(CurrentScore != prevScore)
		{
			for(int i = 0; i < 3; i++)
			{
				// A star plays its animation only once, because starsUnlocked stays true after the
				// first pass.
				if(!starsUnlocked[i] && CurrentScore > StarTargetScores[i])
				{
					starsUnlocked[i] = true;

					StarTargetFlags[i].GetComponent<Animation>().Play();
					
					if (fillStar != null) 
					{
						StarTargetFlags[i].GetComponent<Image>().sprite = fillStar;
					}
				}
			}

			prevScore = CurrentScore;

			progressBar.CurValue = CurrentScore;

			scoreText.Set(CurrentScore.ToString());
		}
	}
	
}
