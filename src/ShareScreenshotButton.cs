/*
 * A share button that swaps its icon and position for Android or iPhone on Awake and, when
 * clicked, opens PhotoUI either with the screenshot image or as text only.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Welrinor;

[RequireComponent(typeof(Button))]
public class ShareScreenshotButton : WelrinorButtonInteractable
{
	[SerializeField] private Image imgToChange;
	[SerializeField] private Sprite ios, android;
	[SerializeField] private bool sharePhotoOnlyIfPermission;
	[SerializeField] private bool shareTextOnly;

	[SerializeField] private Vector2 positioniOS;
	[SerializeField] private Vector2 positionAndroid;

	private void Awake()
	{
		base.Awake();
		SetImage();
	}

	/// <summary>
	/// On other platforms, or when the matching sprite is unassigned, the image keeps its editor
	/// sprite and position.
	/// </summary>
	protected void SetImage()
	{
		if (imgToChange != null)
		{
			if(Application.platform == RuntimePlatform.Android && android != null)
			{
				imgToChange.sprite = android;
				imgToChange.GetComponent<RectTransform>().anchoredPosition = positionAndroid;
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer && ios != null)
			{
				imgToChange.sprite = ios;
				imgToChange.GetComponent<RectTransform>().anchoredPosition = positioniOS;
			}
		}
	}

	protected override void OnClick()
	{
		base.OnClick();
		bool showImage = !shareTextOnly;
		// Missing external-storage permission downgrades the share to text only; shareTextOnly
		// always forces text only.
		if (sharePhotoOnlyIfPermission)
		{
			showImage = showImage && WelrinorSingleton<WelrinorPermissionRequester>.Instance.HasExtPermission();
		}
		WelrinorSingletonSafe<PhotoUI>.Instance.Show(showImage);
	}
}
