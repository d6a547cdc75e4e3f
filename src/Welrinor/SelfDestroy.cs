/*
 * Ends its object's life after life seconds, either by destroying it or by deactivating it. Start
 * runs the first timer, and later enables restart it, so a DEACTIVATE object starts a new
 * countdown each time it is re-enabled.
 */
using UnityEngine;

namespace Welrinor
{
    //  When a prefab is instatiated, destroy it after a fixed amount of time
    public class SelfDestroy : MonoBehaviour
    {
#region Variables
        public enum KillType
        {
            DESTROY,
            DEACTIVATE
        }

        //  Life of the gameObject (in seconds)
        public float life;

        public KillType killType;

        bool isStarted;
#endregion

#region WelrinorMonoBehaviour
        public SelfDestroy ()
        {
        }

        /// <summary>
        /// Must be called before Start to affect the first timer, for example right after
        /// instantiating.
        /// </summary>
        public void Initialize (float life, KillType killType = KillType.DESTROY)
        {
            this.life = life;
            this.killType = killType;
        }

        void Start ()
        {
            isStarted = true;
            Kickoff ();
        }

        void OnEnable ()
        {
            if (isStarted) {
                Kickoff ();
            }
        }

        void Kickoff ()
        {
            if (killType == KillType.DESTROY) {
                Destroy (gameObject, life);
            } else if (killType == KillType.DEACTIVATE) {
                // Invoke finds DeActivateMe by name, so renaming that method stops the
                // deactivation.
                Invoke ("DeActivateMe", life);
            }
        }

        void DeActivateMe()
        {
            gameObject.SetActive (false);
        }
#endregion
    }
}
