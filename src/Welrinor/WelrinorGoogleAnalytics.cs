using UnityEngine.SceneManagement;

namespace Welrinor {
    /// <summary>
    /// The game's analytics front: every hit goes to the Google Analytics client
    /// (SA.Analytics.Google.Manager.Client). Client is this object, for the static call sites.
    /// </summary>
    public class WelrinorGoogleAnalytics : WelrinorSingleton<WelrinorGoogleAnalytics> {
        public static WelrinorGoogleAnalytics Client {
            get { return Instance; }
        }

        public void Initialize() {
            WelrinorLog.Info("Analytics: max level " + GetMaxLevel());
        }

        /// <summary>
        /// An event hit; data, screen and message are extra text sent in the label.
        /// </summary>
        public void SendEventHit(string category, string action, string label = null, int value = -1,
            string data = null, string screen = null, string message = null, bool interactionHit = true) {
            foreach (string extra in new[] { data, screen, message }) {
                if (!string.IsNullOrEmpty(extra)) {
                    label += " | " + extra;
                }
            }
            SA.Analytics.Google.Manager.Client.SendEventHit(category, action, label, value, interactionHit);
        }

        public void SendTransactionHit(string transactionId, string affiliation, string currency, float total, float tax, float shipping) {
            SA.Analytics.Google.Manager.Client.SendTransactionHit(transactionId, affiliation, currency, total, tax, shipping);
        }

        public void SendItemHit(string transactionId, string name, string sku, float price, int quantity, string category, string currency) {
            SA.Analytics.Google.Manager.Client.SendItemHit(transactionId, name, sku, price, quantity, category, currency);
        }

        /// <summary>
        /// The level being played while in the game scene, else the highest unlocked level.
        /// </summary>
        public int GetCurrentOrMaxLevel() {
            if (SceneManager.GetActiveScene().buildIndex == WelrinorSceneManager.SCENE_GAME && GlobalData.IsValidLevel()) {
                return GlobalData.GetCurrentLevel();
            }
            return GetMaxLevel();
        }

        public int GetMaxLevel() {
            return LevelPlayerPrefs.GetMaxUnlockedLevel();
        }
    }
}
