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
        // Starts opaque on every enable, also after an earlier fade left the renderer at zero;
        // the image then fades to transparent over three seconds.
        img.color = new Color(0, 0, 0, 1);
        img.canvasRenderer.SetAlpha(1);
        img.CrossFadeAlpha(0, 3, false);
    }

    void Update()
    {

    }
}
