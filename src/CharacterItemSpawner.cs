/*
 * Lazily builds the character for theme me. Spawn instantiates the prefab at Players/<theme> from
 * ResourceLoader under this transform, finds or adds a CharacterItem, stamps the theme and
 * activates it. Later calls return the cached item until Free destroys it.
 */
using UnityEngine;
using Welrinor;

public class CharacterItemSpawner : MonoBehaviour
{
    public CharacterTheme me;
    public CharacterItem item;

    public CharacterItem Spawn()
    {
        // Returns the existing item, so repeated calls never instantiate a second copy.
        if (item != null) return item;
        GameObject g = Instantiate(WelrinorSingleton<ResourceLoader>.Instance.GetObj(GetPath()));
        g.transform.SetParent(transform, false);
        item = g.GetComponentInChildren<CharacterItem>(true);

        // A prefab without a CharacterItem still gets one, added on its root.
        if (item == null)
        {
            item = g.AddComponent<CharacterItem>();
        }

        item.me = me;

        item.gameObject.SetActive(true);

        return item;
    }

    public void Free()
    {
        if (item != null)
        {
            Destroy(item.gameObject);
        }
    }

    string GetPath()
    {
        return "Players/" + (me == CharacterTheme.PlrChar1 && WelrinorSingleton<SeasonalPackManager>.Instance.IsChristmas ? "PlrChar1" : me.ToString());
    }
}
