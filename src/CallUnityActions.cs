/*
 * Each time the object is enabled, invokes every non-null UnityEvent in eventList in array order,
 * and does nothing when the list is null or empty.
 */
using UnityEngine;
using UnityEngine.Events;
using Welrinor;

public class CallUnityActions : MonoBehaviour 
{
    public UnityEvent[] eventList;

    void OnEnable()
    {
        if (this != null && eventList != null)
        {
            foreach (UnityEvent u in eventList)
            {
                if (u != null) u.Invoke();
            }
        }
    }
}
