using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

[RequireComponent(typeof(Image))]
public class TweenImageAlpha : MonoBehaviour
{
    private Image img;

    void Awake()
    {
        img = GetComponent<Image>();      
    }

    void OnEnable()
    {
        // Color components range from 0 to 1, so 255 clamps to full opacity; the image then fades
        // to transparent over three seconds.
        img.color = new Color(0, 0, 0, 255);
        img.CrossFadeAlpha(0, 3, false);
    }

    void Update()
    {

    }
}
