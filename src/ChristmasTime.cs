/*
 * Reads SeasonalPackManager.IsChristmas once in Start and applies it: the enable lists take the
 * flag and the disable lists take its opposite. Later changes to the flag are not picked up.
 */
using UnityEngine;
using Welrinor;
/// <summary>
/// Toggle UI. true == show ChristmasUI,
/// false == hides ChristmasUI.
/// </summary>
public class ChristmasTime : MonoBehaviour {

    #region SerializeField Components
    [SerializeField] private MonoBehaviour[] enableComponent;
    [SerializeField] private MonoBehaviour[] disableComponent;
    [SerializeField] private GameObject[] enableObject;
    [SerializeField] private GameObject[] disableObject;
    #endregion

    void Start () {

        bool state = WelrinorSingleton<SeasonalPackManager>.Instance.IsChristmas;
        Set_ObjectState(state);
    }
	
    /// <summary>
    /// With state true, the enable components and objects turn on and the disable ones turn off,
    /// and the reverse when false. Every array and entry must be non-null.
    /// </summary>
    private void Set_ObjectState(bool state)
    {
        for (int i = 0; i < enableComponent.Length; i++)
        {
            enableComponent[i].enabled = state;
        }

        for (int j = 0; j < disableComponent.Length; j++)
        {
            disableComponent[j].enabled = (!state);
        }

        for (int k = 0; k < enableObject.Length; k++)
        {
            enableObject[k].SetActive(state);
        }

        for (int l = 0; l < disableObject.Length; l++)
        {
            disableObject[l].SetActive(!state);
        }
    }
}
