using UnityEngine;

namespace Welrinor {
    /// <summary>
    /// Singleton placed in a scene: registers itself in Awake and is never created on demand.
    /// A second copy destroys itself. Base of the scene and app-wide singletons, and the place of
    /// the pause and quit hooks.
    /// </summary>
    public class WelrinorSingletonSafe<T> : MonoBehaviour where T : MonoBehaviour {
        protected static T instance;

        /// <summary>
        /// True once an instance registered (its Awake ran) and is not destroyed.
        /// </summary>
        public static bool HasInstance {
            get { return instance != null; }
        }

        /// <summary>
        /// The registered instance, else the active one in the loaded scenes, else null.
        /// </summary>
        public static T Instance {
            get {
                if (instance == null) {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }

        public bool IsMe() {
            return instance == this;
        }

        protected virtual void Awake() {
            if (instance != null && instance != this) {
                Destroy(gameObject);
                return;
            }
            instance = this as T;
        }

        // Going to the background saves; coming back refreshes.
        protected void OnApplicationPause(bool paused) {
            if (paused) {
                Save();
            } else {
                RefreshPause();
            }
        }

        protected void OnApplicationQuit() {
            AppIsQuiting();
            Save();
        }

        /// <summary>
        /// Writes this manager's state; called on pause and on quit.
        /// </summary>
        protected virtual void Save() {
        }

        /// <summary>
        /// Called when the app comes back from the background.
        /// </summary>
        protected virtual void RefreshPause() {
        }

        /// <summary>
        /// Called on quit before the last Save.
        /// </summary>
        protected virtual void AppIsQuiting() {
        }
    }
}
