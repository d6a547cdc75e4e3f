/*
 * Previews the EnvironmentEffects effect chosen by testBg, in the editor as well as in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestEnvironmentEffects : MonoBehaviour
{
    public EnvironmentEffects manager;

    public int testBg = 1;

    void Awake()
    {
        this.manager = base.GetComponent<EnvironmentEffects>();
    }

    void OnEnable()
    {
        this.manager = base.GetComponent<EnvironmentEffects>();
        // testBg is cast to EffectName by its number.
        this.manager.ShowEffect((EnvironmentEffects.EffectName)this.testBg);
    }

    private void Update()
    {
        // Outside play mode, OnEnable is re-run on each editor update so changes to testBg show at
        // once.
        if (!Application.isPlaying)
        {
            OnEnable();
        }
    }
}
