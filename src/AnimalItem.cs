using UnityEngine;

/// <summary>
/// Display item of one background animal in the characters gallery.
/// </summary>
public class AnimalItem : MonoBehaviour
{
    public Animals me;
}
