/*
 * Puts the player's photo from MogasLBCanvas on this Image and sets the matching border,
 * refreshing on each DataRefreshed event while enabled; with no usable photo it shows the guest
 * look and border.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class MyPhotoImage : MonoBehaviour
{

    private Image img;
    public bool onlyFbPhoto = false;
    [SerializeField]
    private SetBorder borderCtrl = null;
    [SerializeField]
    private float borderFB = -10;
    [SerializeField]
    private float borderGuest = -10;

    private void Awake()
    {
        img = GetComponent<Image>();
    }
    private void OnEnable()
    {
        // Removing first keeps exactly one subscription if OnEnable runs again.
        MogasLBCanvas.DataRefreshed -= DownloadMyImage;
        MogasLBCanvas.DataRefreshed += DownloadMyImage;
        DownloadMyImage();
    }

    private void OnDisable()
    {
        MogasLBCanvas.DataRefreshed -= DownloadMyImage;
    }

    private void DownloadMyImage()
    {
        if (this != null && WelrinorSingleton<DownloadImage>.Instance.IsValidTex2D(MogasLBCanvas.Instance.MyPhoto) )
        {
            // With onlyFbPhoto set, a valid photo whose IsFbPhoto is false falls through to the
            // guest look.
            if (!onlyFbPhoto || (onlyFbPhoto && MogasLBCanvas.Instance.IsFbPhoto))
            {
                img.overrideSprite = WelrinorUILib.SpriteFromTexture2d(MogasLBCanvas.Instance.MyPhoto);
                SetBorder(borderFB);
                return;
            }
        }
        // A null overrideSprite makes the Image show its own sprite again.
        img.overrideSprite = null;
        SetBorder(borderGuest);
    }

    private void SetBorder(float border)
    {
        if (borderCtrl == null)
            return;
        borderCtrl.SetNewBorder(border);
    }
}
