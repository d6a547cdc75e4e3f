/*
 * Picks a visual theme for the current level when enabled. It maps the level to a region through
 * UnlockManager and uses it as an index into SpriteLoader's views. The chosen view sets the top
 * background sprite, the game music clip and the tint of every wall renderer.
 */
using Welrinor;
using UnityEngine;

public class LevelThemeManager : MonoBehaviour
{
	private const string DEFAULT_BG = "upper-beach";

	private const string DEFAULT_PIPE = "upper-beach-pipe";

	private const string DEFAULT_CLIP = "Farm12";

	public SpriteRenderer topBg;

	public SpriteRenderer[] walls;

	private Color gray = new Color(0.1f, 0.1f, 0.1f, 0.6f);

	private Color black = new Color(0.1f, 0.1f, 0.1f, 1f);

	private Color white = Color.white;

	private Color blue = Color.blue;

	public SpriteLoader.GameView[] views
	{
		get
		{
			return WelrinorSingletonSafe<SpriteLoader>.Instance.views;
		}
	}

	private void OnEnable()
	{
		int region = WelrinorSingleton<UnlockManager>.Instance.GetMyRegion(GlobalData.GetCurrentLevel());
		// A region outside the views array is logged and replaced by the first view.
		if (region < 0 || region >= views.Length)
		{
			WelrinorLog.Error("Invalid Index: " + region + " for level : " + GlobalData.GetCurrentLevel());
			region = 0;
		}
		// In test builds a random view replaces the region, which is useful for checking every
		// theme.
		if (AppConfig.TEST)
		{
			region = Random.Range(0, views.Length);
		}
		Activate(region);
	}

	public void Activate(int index)
	{
		// For an invalid index only the default background is set; music and wall colors stay as
		// they were.
		if (index < 0 || index >= views.Length)
		{
			WelrinorLog.Error("Invalid index to activate: " + index);
			topBg.sprite = WelrinorSingleton<ResourceLoader>.Instance.GetSprite(DEFAULT_BG);
			return;
		}
		SpriteLoader.GameView gameView = views[index];
		// Empty names fall back to the defaults, so a sprite and a clip are always requested.
		if (string.IsNullOrEmpty(gameView.topBgName))
		{
			WelrinorLog.Error("Top bg name is empty: " + index);
			gameView.topBgName = DEFAULT_BG;
		}
		if (string.IsNullOrEmpty(gameView.bgClipName))
		{
			WelrinorLog.Error("Top bg clip name is empty: " + index);
			gameView.bgClipName = DEFAULT_CLIP;
		}
		topBg.sprite = WelrinorSingleton<ResourceLoader>.Instance.GetSprite(gameView.topBgName);
		WelrinorSingletonSafe<BgMusicManager>.Instance.PlayGameClip(WelrinorSingleton<ResourceLoader>.Instance.GetAudio(gameView.bgClipName));
		foreach (SpriteRenderer spriteRenderer in walls)
		{
			// A wall color that matches none of the four cases leaves the renderer's current color
			// unchanged.
			if (gameView.wallColor == WallColor.GRAY)
			{
				spriteRenderer.color = gray;
			}
			else if (gameView.wallColor == WallColor.WHITE)
			{
				spriteRenderer.color = white;
			}
			else if (gameView.wallColor == WallColor.BLACK)
			{
				spriteRenderer.color = black;
			}
			else if (gameView.wallColor == WallColor.BLUE)
			{
				spriteRenderer.color = blue;
			}
		}
	}

	public void Set(Sprite top, Sprite bottom, Sprite pipe)
	{
		topBg.sprite = top;
	}
}
