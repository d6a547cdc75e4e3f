/*
 * Captures the screen, animates the captured image in, then shares the game's sharing text, also
 * copied to the clipboard, through UM_ShareUtility with or without the image. Show captures only
 * when photo sharing is allowed and the Ext permission is held or can be prompted; otherwise it
 * shares text at once. The last capture lives in prevTex and is destroyed when a new one arrives
 * or on Close.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class PhotoUI : WelrinorSingletonSafe<PhotoUI>
{
    
    public Image myImageToShow;
    public TweenMe myTweener;
    /// <summary>
    /// Set while waiting for a capture; further Show calls are ignored until HandleScreenCaptured
    /// clears it.
    /// </summary>
    private bool isCapturing;
    public Image blackBground;
    public GameObject screenshotItems;
    public AudioClip cameraClicked;

    private Texture2D prevTex;
    private LeanTweenType scaleEase = LeanTweenType.easeInCirc;
    private float initialScale = 2.2f;
    private float scaleTweenTime = 0.9f;
    /// <summary>
    /// Remembered from Show and checked again in ShareNow before attaching the photo.
    /// </summary>
    private bool canSharePhoto = true;

    private void Start()
    {
        blackBground.gameObject.SetActive(false);
        myTweener.gameObject.SetActive(false);
        screenshotItems.SetActive(false);
    }
    public void Show(bool canSharePhoto)
    {

        if (isCapturing)
            return;

        this.canSharePhoto = canSharePhoto;

        if (this.canSharePhoto && (WelrinorSingleton<WelrinorPermissionRequester>.Instance.HasExtPermission() || WelrinorSingleton<WelrinorPermissionRequester>.Instance.CanPromptForExtPermission(true)))
        {
            isCapturing = true;
            // Subscribed before starting the capture so the handler is attached even if the event
            // fires during the call.
            WelrinorSingleton<WelrinorScreenshot>.Instance.ScreenCaptured += HandleScreenCaptured;
            screenshotItems.SetActive(true);
            WelrinorSingleton<WelrinorScreenshot>.Instance.CaptureScreen(0);
        }
        else
        {
            ShareNow();
        }
    }
    private void HandleScreenCaptured(Texture2D screenCapture)
    {
        // One-shot: unsubscribing keeps later captures from re-running this handler.
        WelrinorSingleton<WelrinorScreenshot>.Instance.ScreenCaptured -= HandleScreenCaptured;
        isCapturing = false;
        screenshotItems.SetActive(false);

        if (screenCapture != null)
        {
            // Only one capture is kept: the previous texture is destroyed before the new one
            // replaces it.
            if (prevTex != null)
                Destroy(prevTex);

            prevTex = screenCapture;
            myImageToShow.sprite = WelrinorUILib.SpriteFromTexture2d(screenCapture);

            var parent = myImageToShow.transform.parent;

            // The image's parent scales from initialScale 2.2 down to 1 over 0.9 s with
            // easeInCirc; setOnStart applies the 2.2 start scale and plays the click.
            LeanTween.scale(parent.gameObject,Vector3.one,scaleTweenTime)
                .setOnStart(() => {
                     parent.localScale = initialScale * Vector3.one;
                    WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(cameraClicked);
                })
                .setOnComplete(()=> {

                    // A 0.15 s hold at normal size, then the black background appears and sharing
                    // starts.
                    LeanTween.delayedCall(parent.gameObject, 0.15f, () => {
                        parent.localScale = Vector3.one;
                        blackBground.gameObject.SetActive(true);
                        SharePhoto();
                    });
                })
                .setEase(scaleEase);

            myTweener.Show();
        }
    }
    public void SharePhoto()
    {

        WelrinorSingleton<WelrinorPermissionRequester>.Instance.RequestExtPermForPhoto(ShareNow);
    }

    private void ShareNow()
    {
        string sharingText = Communicator.GetSharingText();

        UniPasteBoard.SetClipBoardString(sharingText);
        // Attaches the image only when photo sharing was allowed, the permission is held and a
        // capture exists; otherwise shares the text alone.
        if (canSharePhoto && WelrinorSingleton<WelrinorPermissionRequester>.Instance.HasExtPermission() && prevTex != null)
            UM_ShareUtility.ShareMedia(Communicator.GAME_NAME, sharingText, prevTex);
        else
            UM_ShareUtility.ShareMedia(Communicator.GAME_NAME, sharingText);
    }

    private void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }

    public void Close()
    {
        myTweener.Close(()=> {
            blackBground.gameObject.SetActive(false);
            myTweener.gameObject.SetActive(false);
            if (this != null && prevTex != null)
            {
                Destroy( prevTex);
            }
        });
    }
}
