/*
 * While enabled, registers with the escape handler as an IEscape whose Escaped does nothing. On
 * disable it unregisters, but only if the handler instance still exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Welrinor {
    public class DisableWelrinorEscape : MonoBehaviour, IEscape {
        void IEscape.Escaped() {
            // Do nothing to over impolement 
        }

        private void OnEnable() {
            WelrinorSingleton<WelrinorEscape>.Instance.Add(this);
        }

        private void OnDisable() {
            if (WelrinorSingleton<WelrinorEscape>.HasInstance) {
                WelrinorSingleton<WelrinorEscape>.Instance.Remove(this);
            }
        }
    }
}
