using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Has no platform check in this class.
    /// </summary>
    public class IosOnly : MonoBehaviour
    {
        public IosOnly ()
        {
        }

        void Awake ()
        {
            // Destroys its object on every Awake in play mode, whatever the platform.
            if (Application.isPlaying && gameObject != null) {
                WelrinorLog.Dbg ("Destroying: " + gameObject.name);
                Object.Destroy (gameObject);
            }
        }
    }
}
