/*
 * Each time it is enabled, activates one randomly picked host and, if random positions are given,
 * moves to one of them; all hosts are hidden on disable.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowRandomHost : MonoBehaviour
{
    public List <GameObject> hosts;
    public Vector3 [] randomPositions;

    void Awake ()
    {
        // With no hosts set in the Inspector, every direct child becomes a host.
        if (hosts == null || hosts.Count == 0) {
            if (hosts == null) {
                hosts = new List <GameObject> ();
            }
            foreach (Transform child in transform) {
                hosts.Add (child.gameObject);
            }
        }
    }

    void OnEnable ()
    {
        // Calling OnDisable first hides every host, so only the newly picked one stays active.
        OnDisable ();
        Welrinor.WelrinorRandom.pickRandom <GameObject> (hosts).SetActive (true);

        if (randomPositions != null && randomPositions.Length > 0) {
            transform.localPosition = Welrinor.WelrinorRandom.pickRandom <Vector3> (randomPositions);
        }
    }

    void OnDisable ()
    {
        // this == null uses Unity's destroyed-object check.
        if (this == null || hosts == null) {
            return;
        }

        foreach (var host in hosts) {
            if (host != null) {
                host.SetActive (false);
            }
        }
    }
}
