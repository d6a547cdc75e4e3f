/*
 * Shows its object only when the device orientation monitor reports visibleOrientation or no
 * orientation, and hides it otherwise.
 */
using UnityEngine;

namespace Welrinor
{
    public class OrientationVisibility : MonoBehaviour
    {
        public DeviceOrientationMonitor.Orientation visibleOrientation;

        public OrientationVisibility ()
        {
        }

        void Start ()
        {
            // Removing the handler before adding it keeps a single subscription, even though Awake
            // has already subscribed.
            WelrinorSingleton <DeviceOrientationMonitor>.Instance.OrientationChanged -= Refresh;
            WelrinorSingleton <DeviceOrientationMonitor>.Instance.OrientationChanged += Refresh;
            // The first visibility check waits until Start.
            Refresh ();
        }

        void Awake ()
        {
            WelrinorSingleton <DeviceOrientationMonitor>.Instance.OrientationChanged -= Refresh;
            WelrinorSingleton <DeviceOrientationMonitor>.Instance.OrientationChanged += Refresh;
        }

        void OnDestroy ()
        {
            // Unsubscribes only if the monitor still exists.
            if (WelrinorSingleton <DeviceOrientationMonitor>.HasInstance) {
                WelrinorSingleton <DeviceOrientationMonitor>.Instance.OrientationChanged -= Refresh;
            }
        }

        void Refresh ()
        {
            var shouldEnable = false;
            if (WelrinorSingleton <DeviceOrientationMonitor>.Instance.orientation == DeviceOrientationMonitor.Orientation.None) {
                shouldEnable = true;
            } else if (WelrinorSingleton <DeviceOrientationMonitor>.Instance.orientation == visibleOrientation) {
                shouldEnable = true;
            }
            // The subscription lasts until OnDestroy rather than OnDisable, so a hidden object is
            // shown again when the orientation changes back.
            gameObject.SetActive (shouldEnable);
        }
    }
}
