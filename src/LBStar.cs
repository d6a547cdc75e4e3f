/*
 * Shows a star image with a level label, or, when there is no label, a child message image in its
 * place.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

[RequireComponent(typeof(Image))]
public class LBStar : MonoBehaviour
{
    private WelrinorText myLevelText;
    private Image img;
    private Sprite defaultSprite;
    private Image messageImg;

    private void Awake()
    {
        if (img == null)
        {
            img = GetComponent<Image>();
            // The default sprite is taken once, from whatever the Image holds before any Set, and
            // Reset restores it.
            defaultSprite = img.sprite;
        }
        if (myLevelText == null) myLevelText = GetComponentInChildren<WelrinorText>();
        // The message image is the child at index 1.
        if (messageImg == null) messageImg = transform.GetChild(1).GetComponent<Image>();
    }

    public void Reset()
    {
        Awake();
        img.sprite = defaultSprite;
        myLevelText.Set(string.Empty);
    }

    public void Set(Sprite sr = null, string value = "", bool setChildImage = false)
    {
        Awake();
        if (sr != null) (setChildImage ? messageImg : img).sprite = sr;
        myLevelText.Set(value);
        // Text and child image never show together: an empty value shows the image, any other
        // value shows the text.
        myLevelText.gameObject.SetActive(!string.IsNullOrEmpty(value));
        messageImg.gameObject.SetActive(string.IsNullOrEmpty(value));
    }
}
