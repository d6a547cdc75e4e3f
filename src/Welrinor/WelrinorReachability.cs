using System;
using UnityEngine;

namespace Welrinor {
    /// <summary>
    /// Network state from Application.internetReachability; InternetAvailable fires each time the
    /// network comes back.
    /// </summary>
    public class WelrinorReachability : WelrinorSingleton<WelrinorReachability> {
        static Action internetAvailable;

        /// <summary>
        /// Subscribing starts the watcher, so the event fires even if nothing asked the state yet.
        /// </summary>
        public static event Action InternetAvailable {
            add {
                internetAvailable += value;
                WelrinorReachability watcher = Instance;
            }
            remove {
                internetAvailable -= value;
            }
        }

        bool wasReachable;

        public bool IsReachable {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        public bool IsOffline {
            get { return !IsReachable; }
        }

        protected override void Awake() {
            base.Awake();
            wasReachable = IsReachable;
        }

        void Update() {
            bool reachable = IsReachable;
            if (reachable && !wasReachable && internetAvailable != null) {
                WelrinorLog.Info("Internet available");
                internetAvailable();
            }
            wasReachable = reachable;
        }
    }
}
