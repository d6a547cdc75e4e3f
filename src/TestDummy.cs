/*
 * Logs Unity's storage paths, then prompts the rate dialog after one second.
 */
using UnityEngine;

public class TestDummy : MonoBehaviour {

    void Start() {
        Debug.Log("persistentDataPath= " + Application.persistentDataPath);
        Debug.Log("temporaryCachePath= " + Application.temporaryCachePath);
        Debug.Log("dataPath= " + Application.dataPath);
        this.Invoke("ShowRate", 1);
    }

    void ShowRate()
    {
        Welrinor.WelrinorSingletonSafe<RateDialog>.Instance.Prompt();
         // ShowRate reschedules itself, so the prompt repeats every five seconds for as long as
         // this component lives.
         this.Invoke("ShowRate", 5);
    }
}
