// Stand-in for the ProgressBar plug-in (ProgressBar_Controller): a value within a range, shown as the fill of the bar's Image when it has one.
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar_Controller : MonoBehaviour
{
    float curValue;
    float maxRange = 100f;

    public float CurValue
    {
        get { return curValue; }
        set { curValue = Mathf.Clamp(value, 0f, maxRange); Refresh(); }
    }

    public float MaxRange
    {
        get { return maxRange; }
        set { maxRange = Mathf.Max(0f, value); curValue = Mathf.Min(curValue, maxRange); Refresh(); }
    }

    void Refresh()
    {
        Image fill = GetComponent<Image>();
        if (fill != null)
        {
            fill.fillAmount = maxRange > 0f ? curValue / maxRange : 0f;
        }
    }
}
