/*
 * Keeps a stack of deactivated instances of one prefab. InstantiateObj pops the most recently
 * returned one or makes a new one, and Destroy pushes an object back. The list is created in
 * Start, so the pool serves calls made after that.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public GameObject Prefab;
    private List<GameObject> RocketObjects;

    void Start()
    {
        RocketObjects = new List<GameObject>();
    }

    void CreateRocketPool()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject rock = Instantiate(Prefab, new Vector3(0, 0, 0), Quaternion.identity, transform);
            rock.SetActive(false);
            RocketObjects.Add(rock);
        }
    }

    /// <summary>
    /// Takes back the last released object, or creates a new instance, under this transform. A
    /// given parent then replaces it, keeping the world position.
    /// </summary>
    public GameObject InstantiateObj(Vector3 pos, Transform parent = null)
    {
        GameObject obj;
        if (RocketObjects != null && RocketObjects.Count > 0)
        {
            obj = RocketObjects[RocketObjects.Count - 1];
            RocketObjects.RemoveAt(RocketObjects.Count - 1);
            obj.transform.parent = transform;
            obj.transform.position = pos;
            obj.SetActive(true);
        }
        else
        {
            obj = Instantiate(Prefab, pos, Quaternion.identity, transform);
        }
        if (parent != null)
        {
            obj.transform.parent = parent;
        }

        return obj;
    }

    public void Destroy(GameObject obj)
    {
        // The object is not reparented, so it stays under whatever parent it had until
        // InstantiateObj takes it again.
        RocketObjects.Add(obj);
        obj.SetActive(false);
        obj.transform.position = Vector3.zero;
    }
}
