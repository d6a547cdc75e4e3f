using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Base for UI that refreshes a few times a second (timers, countdowns) while it is enabled,
    /// through WelrinorUpdateManager on unscaled time, so it keeps ticking while the game is paused.
    /// </summary>
    public class WelrinorUpdater : MonoBehaviour, IUpdate
    {
        private const float INTERVAL = 0.2f;

        private int? updaterId;

        protected virtual void OnEnable()
        {
            updaterId = WelrinorUpdateManager.DeRegister(updaterId);
            updaterId = WelrinorUpdateManager.Register(this, INTERVAL, true);
        }

        protected virtual void OnDisable()
        {
            updaterId = WelrinorUpdateManager.DeRegister(updaterId);
        }

        protected virtual void WelrinorUpdate()
        {
        }

        void IUpdate.WelrinorUpdate()
        {
            WelrinorUpdate();
        }
    }
}
