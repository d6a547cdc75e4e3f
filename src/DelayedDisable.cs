using UnityEngine;

//  Enables the given objects and disables them again after a delay.
public class DelayedDisable : MonoBehaviour
{
#region Variables
    
    //  Time before the objects are disabled
    public float delay;

    //  Objects to disable
    public GameObject [] toDisable;
#endregion

#region MonoBehaviour

    /// <summary>
    /// Each object is switched on and then hidden again after delay.
    /// </summary>
    void OnEnable ()
    {
        if (toDisable != null) {
            foreach (var disable in toDisable) {
                if (disable != null) {
                    disable.SetActive (true);
                    Schedule (disable);
                }
            }
        }
    }

    void Schedule (GameObject obj)
    {
        // Tied to the target object so OnDisable can cancel it; estimated time keeps the timer
        // running while the game is paused.
        LeanTween.delayedCall (obj, delay, () => {
        	obj.SetActive (false);
        }).setUseEstimatedTime (true);
    }

	void OnDisable ()
	{
		if (toDisable != null) {
			foreach (var disable in toDisable) {
				if (disable != null) {
					// Cancels the pending hide and any other tween on that object.
					LeanTween.cancel (disable);
				}
			}
		}
	}
#endregion
}
