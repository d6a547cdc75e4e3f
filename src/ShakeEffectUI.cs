/*
 * Jitters a UI element while shake is set, placing it each frame at its Awake position plus a
 * random offset within radius factor.
 */
using UnityEngine;

public class ShakeEffectUI : MonoBehaviour {

    public bool shake;
    [SerializeField]
    float factor;

    Vector3 startPosition;
    RectTransform rectTransform;
    // Use this for initialization
    void Awake () {
        rectTransform = GetComponent<RectTransform>();
        startPosition = rectTransform.anchoredPosition3D;
    }

    // Update is called once per frame
    void Update () {
        if (shake)
        {
            rectTransform.anchoredPosition3D = startPosition + Random.insideUnitSphere * factor;
        }
    }
}
