/*
 * Fans gameplay events out to the IGameplayAnim listeners in the scene. Listeners join and leave
 * through Add and Remove, which keep the list free of duplicates. Each event method walks the list
 * in order, skips null entries and calls the matching listener method. BirdLanded also counts
 * landings and, when the count equals the controller's RequiredSquirrel, marks all birds rescued
 * before notifying listeners.
 */
using System.Collections.Generic;
using Welrinor;

public class GameplayAnimReporter : WelrinorSingletonScene<GameplayAnimReporter>
{
	public List<IGameplayAnim> animReportList = new List<IGameplayAnim>();

	/// <summary>
	/// Running count of landings reported through BirdLanded, compared for equality with
	/// RequiredSquirrel.
	/// </summary>
	public int birdLanded;

	public void Add(IGameplayAnim toAdd)
	{
		if(!animReportList.Contains(toAdd))
		{
			animReportList.Add(toAdd);
		}
	}

	public void Remove(IGameplayAnim toRemove)
	{
		if(animReportList.Contains(toRemove))
		{
			animReportList.Remove(toRemove);
		}
	}

	/// <summary>
	/// With 7 shots left, no imminent win and no level-up in use this is true; with 8 or more shots
	/// left it is false.
	/// </summary>
	public bool IsTension { get { return WelrinorSingletonScene<GameplayController>.Instance.RemainBubbleShoot < 8 && !WelrinorSingletonScene<GameplayController>.Instance.IsGameAboutToWin && !LevelSelectController.UsingLevelUp; } }

	public void GameStarting()
	{
		// The selected character and dragon, when set, are shown before listeners receive
		// GameStarting.
		if (WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedCharacter != null)
		{
			WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedCharacter.gameObject.SetActive(true);
		}

		if (WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedDragon != null)
		{
			WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedDragon.gameObject.SetActive(true);
		}

		foreach(IGameplayAnim anims in animReportList)
		{
			if(anims != null)
			{
				anims.GameStarting();
			}
		}
	}

	public void Throw()
	{
		foreach(IGameplayAnim anims in animReportList)
		{
			if(anims != null)
			{
				anims.Throw();
			}
		}
	}

	public void BirdLanded()
	{
		birdLanded++;

		// An equality test, so the flag is set on the landing that makes the count exactly
		// RequiredSquirrel; listeners get the same comparison, which is true only for that
		// landing.
		if(birdLanded == WelrinorSingletonScene<GameplayController>.Instance.RequiredSquirrel)
		{
			WelrinorSingletonScene<GameplayController>.Instance.allBirdRescued = true;
		}

		foreach(IGameplayAnim anims in animReportList)
		{
			if(anims != null)
			{
				anims.BirdLanded(birdLanded == WelrinorSingletonScene<GameplayController>.Instance.RequiredSquirrel);
			}
		}
	}

	public void Normal()
	{
		foreach(IGameplayAnim anims in animReportList)
		{
			if(anims != null)
			{
				anims.Normal();
			}
		}
	}

	public void GameOver()
	{
		foreach(IGameplayAnim anims in animReportList)
		{
			if(anims != null)
			{
				anims.GameOver();
			}
		}
	}

	public void Lose ()
	{
		foreach(IGameplayAnim anims in animReportList)
		{
			if(anims != null)
			{
				anims.Lose();
			}
		}
	}

	public void WinOver ()
	{
		foreach(IGameplayAnim anims in animReportList)
		{
			if(anims != null)
			{
				anims.WinOver();
			}
		}
	}

	public void Win ()
	{
		foreach(IGameplayAnim anims in animReportList)
		{
			if(anims != null)
			{
				anims.Win();
			}
		}
	}

	public void Continue ()
	{
		foreach(IGameplayAnim anims in animReportList)
		{
			if(anims != null)
			{
				anims.Continue();
			}
		}
	}

	public void Aim()
	{
		foreach(IGameplayAnim anims in animReportList)
		{
			if(anims != null)
			{
				anims.Aim();
			}
		}
	}

	/// <summary>
	/// Forwards the state to each listener's Special method.
	/// </summary>
	public void SpecialAnim(SpecialState specialState)
	{
		foreach(IGameplayAnim anims in animReportList)
		{
			if(anims != null)
			{
				anims.Special(specialState);
			}
		}
	}

}
