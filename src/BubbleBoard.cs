using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board holding the level's bubbles as its children.
/// </summary>
public class BubbleBoard : MonoBehaviour
{
    public List<Bubble> getBubbleList()
    {
        return new List<Bubble>(GetComponentsInChildren<Bubble>());
    }
}
