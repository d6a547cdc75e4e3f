/*
 * Switches scene environment effects on and off.
 */
using System;
using UnityEngine;


public class EnvironmentEffects : MonoBehaviour {
    public enum EffectName {
        NONE,
        RAIN,
        RAIN_STORM,
        SNOW,
        SNOW_STORM,
        AMBER,
        AURA,
        BUBBLES
    }

    [Serializable]
    public class Effect {
        public EffectName name;
        public GameObject obj;
    }

    [SerializeField] public Effect[] effects;


    /// <summary>
    /// Activates every entry whose name matches and deactivates all the others. A name that no
    /// entry has, such as NONE if it is not listed, turns them all off.
    /// </summary>
    public void ShowEffect(EffectName name) {
        foreach (var e in effects) {
            if (e != null && e.obj != null) {
                e.obj.SetActive(e.name == name);
            }
        }
    }
}
