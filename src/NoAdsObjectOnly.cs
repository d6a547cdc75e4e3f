/*
 * Removes this object at Awake when AdvManager reports ads cannot be shown, only deactivating it
 * when disableOnly is set.
 */
using UnityEngine;
using Welrinor;

public class NoAdsObjectOnly : MonoBehaviour
{
    public bool disableOnly = false;

	private void Awake ()
    {
        if (!WelrinorSingleton<AdvManager>.Instance.CanShowAds())
        {
            if (disableOnly)
                gameObject.SetActive(false);
            else
                Destroy(gameObject);
        }
	}
}
