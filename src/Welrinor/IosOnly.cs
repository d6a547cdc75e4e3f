using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Removes its object on every platform but iOS.
    /// </summary>
    public class IosOnly : MonoBehaviour
    {
        public IosOnly ()
        {
        }

        void Awake ()
        {
            // Destroys its object on every Awake in play mode, unless the game runs on iOS.
            if (Application.isPlaying && Application.platform != RuntimePlatform.IPhonePlayer && gameObject != null) {
                WelrinorLog.Dbg ("Destroying: " + gameObject.name);
                Object.Destroy (gameObject);
            }
        }
    }
}
