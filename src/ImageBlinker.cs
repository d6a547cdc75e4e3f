/*
 * Cycles an image through a sprite list at a fixed interval, driven by the update manager.
 * Registration is renewed on enable and on every interval change, and dropped on disable. Each
 * tick advances the index modulo the list length, so with three sprites the image shows 1, 2, 0, 1
 * and so on.
 */
using UnityEngine;
using Welrinor;

public class ImageBlinker : WelrinorImage, IUpdate
{
#region Variables

    public Sprite [] images;

    public float blinkTime = 0.5f;

    const float BLINK_TIME = 0.5f;

    int count = 0;
    int? updateId;
#endregion

#region MonoBehaviour

    protected void OnEnable ()
    {
        count = 0;
        UpdateBlinkTime (blinkTime);
    }

    public void UpdateBlinkTime (float time)
    {
        blinkTime = time;
        updateId = WelrinorUpdateManager.DeRegister (updateId);
        updateId = WelrinorUpdateManager.Register (this, blinkTime, true);
    }
	
    protected void OnDisable ()
    {
        updateId = WelrinorUpdateManager.DeRegister (updateId);
    }
#endregion

#region Private Methods

    int IncrementCount ()
    {
        count = (count + 1) % images.Length;
        return count;
    }

    void IUpdate.WelrinorUpdate ()
    {
        if (images != null && images.Length > 0) {
            Set (images [IncrementCount()]);
        }
    }
#endregion

#region Public Methods
    public void CopyFrom (ImageBlinker blinker)
    {
        images = blinker.images;
        UpdateBlinkTime (blinker.blinkTime);
    }
#endregion
}
