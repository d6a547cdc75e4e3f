using UnityEngine;

/// <summary>
/// Shows the character animation of a dialog: the default one for an untyped dialog, else the one
/// set for its DialogType (typeSpines is indexed by the DialogType value).
/// </summary>
public class DialogSpineHandler : MonoBehaviour
{
    public GameObject defaultSpine;
    public GameObject[] typeSpines = new GameObject[0];

    public void DisplaySpine(DialogType dialogType, bool useDefault)
    {
        defaultSpine.SetActive(useDefault);
        for (int i = 0; i < typeSpines.Length; i++)
        {
            if (typeSpines[i] != null)
            {
                typeSpines[i].SetActive(!useDefault && i == (int)dialogType);
            }
        }
    }
}
