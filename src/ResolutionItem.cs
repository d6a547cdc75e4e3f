/*
 * Shows minObj on screens whose width/height is below threshold (1080x1920 gives 0.5625) and
 * maxObj otherwise, checked on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ResolutionItem : MonoBehaviour
{
    public GameObject minObj;
    public GameObject maxObj;

    public float threshold = 0.74f;

    void OnEnable ()
    {
        Check ();
    }

    void Check ()
    {
        float aspect = (float) Screen.width / Screen.height;
        minObj.SetActive (aspect < threshold);
        maxObj.SetActive (aspect >= threshold);
    }
}
