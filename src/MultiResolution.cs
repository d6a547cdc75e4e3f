/*
 * Rescales the object's X once at start by how the screen's aspect ratio compares with a 480 by
 * 800 portrait layout.
 */
using UnityEngine;

public class MultiResolution : MonoBehaviour {

    static float BASE_WIDTH = 480;
    static float BASE_HEIGHT = 800;
    Transform m_tranform;
    float baseRatio;
    float percentScale;

    void Start()
    {
        m_tranform = transform;
        baseRatio = BASE_WIDTH/BASE_HEIGHT * Screen.height;
        // Example: a 1080 by 1920 screen gives baseRatio 1152 and percentScale 0.9375, so X
        // shrinks by about 6%.
        percentScale = Screen.width / baseRatio;
        m_tranform.localScale = new Vector3(m_tranform.localScale.x * percentScale, m_tranform.localScale.y, m_tranform.localScale.z);
    }
}
