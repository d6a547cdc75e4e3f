/*
 * Loads the enemy prefab for a theme from Resources under Enemies/<theme> on the first Spawn,
 * parents it under this transform and reuses it on later calls; Free destroys it.
 */
using UnityEngine;

public class DragonItemSpawner : MonoBehaviour {
    public EnemyTheme me;
    public DragonItem item;
    public Transform[] dragonPath;


    public DragonItem Spawn() {
        // Create dragon and load spine
        if (item == null) {
            var obj = Instantiate(UnityEngine.Resources.Load(GetPath())) as GameObject;
            obj.transform.SetParent(transform, false);
            item = obj.GetComponent<DragonItem>();
        }

        // A cached item that was hidden is shown again before it is returned.
        item.gameObject.SetActive(true);
        return item;
    }

    public void Free() {
        if (item != null) {
            Destroy(item.gameObject);
        }
    }

    private string GetPath() {
        return "Enemies/" + me;
    }
}
