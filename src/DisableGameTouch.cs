/*
 * While this object is active it clears the gameplay touch flag every frame, and it sets the flag
 * back on when the object is disabled.
 */
using Welrinor;
using UnityEngine;

public class DisableGameTouch : MonoBehaviour {
    private GameplayController gamePlayController {
        get { return WelrinorSingletonScene<GameplayController>.Instance; }
    }

    private void Update() {
        // Setting the flag each frame overrides any other code that turns touch back on while this
        // is active.
        gamePlayController.IsGameTouchActive = false;
    }

    private void OnDisable() {
        gamePlayController.IsGameTouchActive = true;
    }
}
