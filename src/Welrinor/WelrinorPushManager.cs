using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// A singleton holding a device id string, empty by default; its Initialize does nothing.
    /// </summary>
    public class WelrinorPushManager : WelrinorSingleton <WelrinorPushManager>
    {
        public string DeviceId = string.Empty;

        public WelrinorPushManager ()
        {
        }

        public void Initialize ()
        {

        }
    }
}
