using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Destroys its object in Awake.
    /// </summary>
    public class NonAndroidOnly : MonoBehaviour
    {
        public NonAndroidOnly ()
        {
        }

        void Awake ()
        {
            // No platform check is made here.
            if (gameObject != null) {
                Object.Destroy (gameObject);
            }
        }
    }
}
