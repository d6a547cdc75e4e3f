using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Destroys its object in Awake on Android.
    /// </summary>
    public class NonAndroidOnly : MonoBehaviour
    {
        public NonAndroidOnly ()
        {
        }

        void Awake ()
        {
            if (Application.platform == RuntimePlatform.Android && gameObject != null) {
                Object.Destroy (gameObject);
            }
        }
    }
}
