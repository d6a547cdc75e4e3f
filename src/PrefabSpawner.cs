using UnityEngine;

/// <summary>
/// Spawns maxLife copies of an effect prefab under this transform; each copy is destroyed after lifeTime.
/// </summary>
public class PrefabSpawner : MonoBehaviour
{
    public GameObject prefab;
    public int maxLife = 1;
    public float lifeTime = 2f;

    public void Spawn()
    {
        if (prefab == null)
        {
            return;
        }
        for (int i = 0; i < maxLife; i++)
        {
            GameObject go = Instantiate(prefab, transform, false);
            go.SetActive(true);
            Destroy(go, lifeTime);
        }
    }
}
