/*
 * Sets the banner sprite each time it is enabled. Under the Amazon Underground runtime it uses the
 * plain sprite when one is assigned; otherwise it picks a random badge.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

[RequireComponent(typeof(Image))]
public class ScreenshotBanner : MonoBehaviour {
    public Sprite plain;
    public Sprite[] badges;
    Image img;

    void Awake() {
        img = GetComponent<Image>();
    }
    void OnEnable() {
		if ((WelrinorLibSetting.IsAmazonUndergroundRuntime() && plain != null)) {
            img.sprite = plain;
        } else {
            img.sprite = WelrinorRandom.pickRandom(badges);
        }
    }
}
