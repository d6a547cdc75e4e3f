/*
 * Switches its GameObject off whenever it is enabled while Mogas reports itself disabled.
 */
using UnityEngine;
using Welrinor;
using Welrinor.Mogas;

public class MogasEnableOnly: MonoBehaviour
{
    void OnEnable()
    {
        if(!WelrinorSingleton<Mogas>.Instance.ENABLED)
            gameObject.SetActive(false);
    }    
}
