/*
 * At Start, calls Show(0, null, false) on each active MoveMe on this object or its children.
 */
using UnityEngine;

public class LTTest : MonoBehaviour
{
    void Start()
    {
        MoveMe[] movers = GetComponentsInChildren<MoveMe>();
        foreach (MoveMe mover in movers)
        {
            mover.Show(0, null, false);
        }
    }
}
