using UnityEngine;

namespace Welrinor {
    /// <summary>
    /// App-wide singleton kept across scenes. Instance creates it (a GameObject named after T)
    /// on first use when none exists.
    /// </summary>
    public class WelrinorSingleton<T> : WelrinorSingletonSafe<T> where T : MonoBehaviour {
        public static new T Instance {
            get {
                if (instance == null) {
                    instance = FindObjectOfType<T>();
                    if (instance == null) {
                        GameObject go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        protected override void Awake() {
            base.Awake();
            if (IsMe()) {
                DontDestroyOnLoad(gameObject);
            }
        }
    }
}
