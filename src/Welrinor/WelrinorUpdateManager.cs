using System;
using System.Collections.Generic;
using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Calls registered IUpdate objects every interval seconds instead of every frame. The
    /// registration id returned by Register is handed back to DeRegister, which returns null so the
    /// caller can clear its id in one line.
    /// </summary>
    public class WelrinorUpdateManager : WelrinorSingleton<WelrinorUpdateManager>
    {
        private class Entry
        {
            public IUpdate instance;
            public float interval;
            public bool realTime;
            public float elapsed;
        }

        private static readonly Dictionary<int, Entry> entries = new Dictionary<int, Entry>();
        private static int nextId;

        public void Initialize()
        {
        }

        /// <summary>
        /// With realTime the interval runs on unscaled time, so the object keeps updating while
        /// the game is paused.
        /// </summary>
        public static int? Register(IUpdate instance, float interval, bool realTime = false)
        {
            if (instance == null)
            {
                return null;
            }
            // Makes sure the manager exists to drive the updates.
            WelrinorSingleton<WelrinorUpdateManager>.Instance.Initialize();
            int id = ++nextId;
            entries[id] = new Entry { instance = instance, interval = interval, realTime = realTime };
            return id;
        }

        public static int? DeRegister(int? id)
        {
            if (id.HasValue)
            {
                entries.Remove(id.Value);
            }
            return null;
        }

        private void Update()
        {
            // A copy, since an update may register or deregister objects.
            foreach (var pair in new List<KeyValuePair<int, Entry>>(entries))
            {
                Entry e = pair.Value;
                if (!entries.ContainsKey(pair.Key))
                {
                    continue;
                }
                // A destroyed component that never deregistered is dropped.
                if (e.instance is UnityEngine.Object obj && obj == null)
                {
                    entries.Remove(pair.Key);
                    continue;
                }
                e.elapsed += e.realTime ? Time.unscaledDeltaTime : Time.deltaTime;
                if (e.elapsed < e.interval)
                {
                    continue;
                }
                e.elapsed = 0;
                try
                {
                    e.instance.WelrinorUpdate();
                }
                catch (Exception ex)
                {
                    WelrinorLog.Error(ex.ToString());
                }
            }
        }
    }
}
