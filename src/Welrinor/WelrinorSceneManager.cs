/*
 * Thin wrappers over Unity's SceneManager: the constants hold the build indices of the menu, map
 * and game scenes, one call replaces the open scenes by index, and the other adds a scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Welrinor {
    public static class WelrinorSceneManager {
        public const int SCENE_MAIN_MENU = Constants.Levels.MENU;
        public const int SCENE_MAP = Constants.Levels.MAP;
        public const int SCENE_GAME = Constants.Levels.GAME;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) {
            return SceneManager.LoadSceneAsync(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsyncAdditive(string sceneName) {
            return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        }
    }
}
