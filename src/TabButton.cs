/*
 * A tab button for ThemeUI that reports its click to the manager. When TabValueChanged names the
 * selected tab, it swaps its sprite and size.
 */
using DG.Tweening;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class TabButton : WelrinorButtonBase
{
	public ThemeUI.TabType me;

	public ThemeUI manager;

	public Sprite selected;

	public Sprite unselected;

	private Image img;

	private void Awake()
	{
		base.Awake();
		img = base.GetComponent<Image>();
	}

	protected override void OnClick()
	{
		base.OnClick();
		manager.TabClicked(me);
	}

	public void TabValueChanged(ThemeUI.TabType selectedType)
	{
		// This can run before Awake has fetched the Image, so it is fetched here on demand.
		if (img == null)
		{
			Awake();
		}
		if (selectedType == me)
		{
			// Moving to the last sibling draws the selected tab above its neighbours.
			base.transform.SetAsLastSibling();
			img.sprite = selected;
			GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 150f);
		}
		else
		{
			img.sprite = unselected;
			GetComponent<RectTransform>().sizeDelta = new Vector2(175f, 130f);
		}
	}
}
