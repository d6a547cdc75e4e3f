/*
 * Switches an OK button between an inactive and an active look (font, text color and sprite) when
 * canCnangeText is set. Start applies the inactive look and Change applies the active one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TutorialButtonHandler : MonoBehaviour {

	public Sprite Enabled;
	public Sprite DisEnabled;

	Image okButton;
	float time;
	bool timeFin;
	public float DisableTime = 2;

	public bool canCnangeText;

	public Color Active;
	public Color InActive;

	public TextMeshProUGUI OkText;
	public TMP_FontAsset ActiveFont;
	public TMP_FontAsset InActiveFont;

	void Awake()
	{
		okButton = GetComponent<Image> ();
	}

	void Start()
	{
		if (canCnangeText) 
		{
			OkText.font = InActiveFont;
			okButton.sprite = DisEnabled;
			OkText.color = InActive;
		}
	}

	public void Change()
	{
		if (!canCnangeText) 
			return;

		OkText.font = ActiveFont;
		OkText.color = Active;
		okButton.sprite = Enabled;
	}

	/// <summary>
	/// Coroutine that swaps to the enabled sprite after DisableTime seconds.
	/// </summary>
	IEnumerator ChangeSprite()
	{
		yield return new WaitForSeconds (DisableTime);
		okButton.sprite = Enabled;
	}
	
}
