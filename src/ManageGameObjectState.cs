/*
 * Mirrors this object's active state onto two lists: enabling it activates enableObjects and
 * deactivates disableObjects, and disabling it does the reverse. Every entry must be assigned,
 * since each one is dereferenced.
 */
using UnityEngine;
using Google2u;

public class ManageGameObjectState : MonoBehaviour {
    [SerializeField]
    GameObject[] enableObjects;

    [SerializeField]
    GameObject[] disableObjects;

	void Start () {
	
	}
	
	void Update () {
	
	}


    void OnEnable()
    {
        for (int i = 0; i < enableObjects.Length; i++)
        {
            enableObjects[i].SetActive(true);
        }

        for (int i = 0; i < disableObjects.Length; i++)
        {
            disableObjects[i].SetActive(false);
        }
    }
    void OnDisable()
    {
        for (int i = 0; i < enableObjects.Length; i++)
        {
            enableObjects[i].SetActive(false);
        }

        for (int i = 0; i < disableObjects.Length; i++)
        {
            disableObjects[i].SetActive(true);
        }
    }
}
