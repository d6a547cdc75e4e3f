/*
 * Stress-tests coroutine shutdown. Each enable starts a random batch of endless logging
 * coroutines, and each disable stops them all with StopAllCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Welrinor;

public class TestStopCoroutines : MonoBehaviour
{
    int startNum = 0 ;
    void OnDisable()
    {
        Debug.LogWarning("--- Stopping All ----");
        StopAllCoroutines();
    } 

    void OnEnable()
    {
        Debug.LogWarning("--- Starting All ----");
        // startNum counts enables. The coroutines read it when they log, so all running coroutines
        // print the latest count.
        startNum ++ ;
        // On each of 100 passes, Cor1 and Cor2 are each started when getRandomWeightageBool
        // returns true for weights 80 and 65.
        for (int ctr = 0; ctr < 100; ctr++)
        {
            if (WelrinorRandom.getRandomWeightageBool(80))
            {
                StartCoroutine(Cor1());
            }
            if (WelrinorRandom.getRandomWeightageBool(65))
            {
                StartCoroutine(Cor2());
            }
        }
    }
    IEnumerator Cor1()
    {
        Debug.LogWarning("-- Started Cor1 ---");
        // The loop never exits on its own. It logs once per frame until StopAllCoroutines in
        // OnDisable ends it.
        while (true)
        {
            Debug.Log(startNum + " --- Cor 1 ----");
            yield return null;
        }        
    }

    IEnumerator Cor2()
    {
        Debug.LogWarning("-- Started Cor2 ---");
        while (true)
        {
            Debug.Log(startNum + " --- Cor 2 ----");
            yield return null;
        }

    }
}
