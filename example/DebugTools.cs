using System;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        // debug: a debug build's tester objects (TestLevels, TestButton, ...), set by the host before the boot,
        // go on one kept object of scene 0, so their Awake runs before the game's Starts; used once, the normal boot has none.
        public static Action<GameObject> DebugObjects;

        static void BuildDebugObjects()
        {
            if (DebugObjects == null) return;
            DebugObjects(Kept("Debug"));
            DebugObjects = null;
        }
    }
}
