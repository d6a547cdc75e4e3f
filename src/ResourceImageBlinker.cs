/*
 * Blinks like ImageBlinker, but when no sprites are assigned it loads all sprites under folderPath
 * from Resources, in Start and on later enables. The first enable runs before Start, so loading
 * waits until isStarted is set.
 */
using UnityEngine;
using Welrinor;

public class ResourceImageBlinker : ImageBlinker
{
#region Variables

    public string folderPath;
    bool isStarted = false;
#endregion

#region MonoBehaviour

    protected new void Start ()
    {
        isStarted = true;
        Initialize ();
    }

    protected new void OnEnable ()
    {
        base.OnEnable ();

        if (isStarted) {
            Initialize ();
        }
    }

    void Initialize ()
    {
        if (images == null || images.Length == 0) {
            images = Resources.LoadAll <Sprite> (folderPath);
        }
    }

    protected new void OnDisable ()
    {
        base.OnDisable ();
    }
#endregion
}
