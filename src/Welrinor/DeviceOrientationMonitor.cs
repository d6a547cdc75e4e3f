/*
 * Classifies the screen as landscape when it is wider than tall, otherwise portrait, and raises
 * OrientationChanged whenever that classification changes, starting from NONE at Awake.
 */
using System;
using UnityEngine;

namespace Welrinor {
    public class DeviceOrientationMonitor : WelrinorSingleton<DeviceOrientationMonitor> {

        public enum Orientation {
            NONE,
            LANDSCAPE,
            PORTRAIT,
            None = NONE
        };
        public Orientation orientation;

        /// <summary>
        /// Starts as an empty delegate so it can be invoked even with no subscribers.
        /// </summary>
        public Action OrientationChanged = delegate () {
        };

        void Awake() {
            base.Awake();
            orientation = Orientation.NONE;
            OrientationChanged();
        }

        private void SetOrientation(Orientation currentOrientation) {
            if (orientation != currentOrientation) {
                orientation = currentOrientation;
                OrientationChanged();
            }
        }

        /// <summary>
        /// Polled every frame; a square screen (equal width and height) counts as PORTRAIT.
        /// </summary>
        void Update() {
            if (Screen.width > Screen.height) {
                SetOrientation(Orientation.LANDSCAPE);
            } else {
                SetOrientation(Orientation.PORTRAIT);
            }
        }
    }
}
