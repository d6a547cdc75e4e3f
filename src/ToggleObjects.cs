/*
 * Mirrors this object's active state onto two lists: on enable, toEnable turns on and toDisable
 * turns off, and on disable the reverse happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleObjects : MonoBehaviour
{
    public GameObject[] toEnable;
    public GameObject[] toDisable;

    private void OnEnable()
    {
        Set(true);
    }

    private void OnDisable()
    {
        Set(false);
    }

    private void Set(bool value)
    {
        if (toEnable != null)
        {
            foreach (GameObject i in toEnable) if (i != null)
                {
                    i.SetActive(value);
                }
        }

        if (toDisable != null)
        {
            foreach (GameObject i in toDisable) if (i != null)
                {
                    // Objects with a TweenMe are closed through its animation and deactivated in
                    // the callback, on enable and disable alike. The callback's null check covers
                    // objects destroyed in the meantime.
                    if (i.GetComponent<TweenMe>() != null)
                    {
                        i.GetComponent<TweenMe>().Close(() =>
                        {
                            if (i != null)
                            {
                                i.SetActive(false);
                            }
                        });
                    }
                    else
                    {
                        i.SetActive(!value);
                    }
                }
        }
    }
}
