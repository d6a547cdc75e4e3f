using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        // The prefabs that Resources.Load finds (the engine would read them from the prefab files);
        // a path naming a component type with no entry here gets a blank prefab carrying it.
        static void RegisterPrefabs()
        {
            RegisterEconomyPrefabs();
            RegisterThemePrefabs();
            RegisterBoostPrefabs();
        }
    }
}
