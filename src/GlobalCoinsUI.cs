/*
 * Spawns animated coin pieces that fly to a target and then credits their value to CoinManager.
 * AddCoins checks the amount and spawns one piece for the value; for sale coins it spawns a second
 * piece below the first and later. SpawnBonusCoins waits out the spawn delay, creates and places a
 * piece, moves it under the current target and hands it to StartTweening. StartTweening fades the
 * piece in, then moves it to the target, fades it out, adds the currency and destroys the piece.
 * GetFinalPosition prefers the backup target whenever that target is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class GlobalCoinsUI : WelrinorSingletonSafe<GlobalCoinsUI>
{
#region Variables

    //  Prefab of Coins Image and Text
    public CoinsUI coinsUIPrefab;

    //  Final Target location of the Coins UI
    public Transform finalPosition;

    //  Final Target location of the Coins UI, if the main transform is inactive
    public Transform finalBackupPosition;

    //  Starting position of the coins, if nothing is given as input
    public Transform defaultPosition;

    //  Coins UI will fade in in this amount of time
    float alphaCoinsTime = 0.5f;
 
 #endregion

#region Public Methods

    public void AddCoinsDefault (int value, int saleCoins = 0, float animationStartDelay = 0, bool ignoreTimeScale = false)
    {
        // Uses the default start point, a 2 s flight, no spawn delay and a 1.25 s extra delay for
        // sale coins.
        AddCoins (defaultPosition.position, value, saleCoins, animationStartDelay, 2f, 0, 1.25f, ignoreTimeScale);
    }

    public void AddCoins (Vector3 spawnPosition, int value, int saleCoins = 0, float animationStartDelay = 0, float animationTime = 2.0f, float spawnDelay = 0f, float saleAddSpawnDelay = 1.25f, bool ignoreTimeScale = false)
    {
        // Zero or negative amounts are logged with the current stack trace and nothing is spawned,
        // not even the sale coins.
        if (value <= 0) {
            WelrinorLog.Error (gameObject.name + " : asking me to add zero coins at: " + UnityEngine.StackTraceUtility.ExtractStackTrace ());
            return;
        }
        SpawnBonusCoins (spawnPosition, value, spawnDelay, animationStartDelay, animationTime, ignoreTimeScale);

        if (saleCoins > 0) {
            // Sale coins start half a world unit below the main piece and appear saleAddSpawnDelay
            // seconds after it.
            var coinPos = spawnPosition + 0.5f * Vector3.down;
            SpawnBonusCoins (coinPos, saleCoins, spawnDelay + saleAddSpawnDelay, animationStartDelay, animationTime, ignoreTimeScale);
        }
    }

    private void SpawnBonusCoins (Vector3 spawnPosition, int value, float spawnDelay = 0, float animationStartDelay = 0, float animationTime = 2.0f, bool ignoreTimeScale = false)
    {
        LeanTween.delayedCall (spawnDelay, () => 
        {
            if (coinsUIPrefab != null) {
                //  Create coins object
                var coins = GameObject.Instantiate (coinsUIPrefab);
                // With worldPositionStays false the prefab keeps its local values under this
                // object; its world position and rotation are then set explicitly.
                coins.transform.SetParent (transform, false);
                coins.transform.position = spawnPosition;
                coins.transform.rotation = Quaternion.Euler (Vector3.zero);
                coins.Set (value);

                //  Set the final position for the coins tweening
                coins.transform.SetParent (GetFinalPosition ());

                //  Execute the tweening for coins
                StartTweening (coins.GetComponent <CanvasGroup> (), value, animationStartDelay, animationTime, ignoreTimeScale);
            }
        }).setIgnoreTimeScale (ignoreTimeScale);
    }

    void StartTweening (CanvasGroup canvasGroup, int value, float startAnimationDelay, float animationTime, bool ignoreTimeScale = false)
    {
        // Alpha starts at 0 and rises to 1 over alphaCoinsTime (0.5 s).
        canvasGroup.alpha = 0;

        LeanTween.value (canvasGroup.gameObject, (float v) => {
            canvasGroup.alpha = v;
        }, 0, 1, alphaCoinsTime).setIgnoreTimeScale (ignoreTimeScale);

        // The flight starts after the longer of the requested delay and the fade-in time: a delay
        // of 0.2 gives 0.5 s, a delay of 1 gives 1 s. This timer is tied to this object rather
        // than to the piece.
        LeanTween.delayedCall (base.gameObject, Mathf.Max (startAnimationDelay, alphaCoinsTime), () => {
            //  Move       
            LeanTween.move (canvasGroup.gameObject, GetFinalPosition ().position, animationTime).setEase (LeanTweenType.easeOutExpo).setIgnoreTimeScale (ignoreTimeScale);

            //  Fade-out
            LeanTween.value (canvasGroup.gameObject, (float v) => {
                canvasGroup.alpha = v;
            }, 1, 0, Mathf.Max (0.5f * animationTime, alphaCoinsTime)).setDelay (0.5f * animationTime).setIgnoreTimeScale (ignoreTimeScale);

            //  Add Gold
            LeanTween.delayedCall (0.8f * animationTime, () => {
                AddCurrency (value);
            }).setIgnoreTimeScale (ignoreTimeScale);

            //  Destroy
            LeanTween.delayedCall (0.9f * animationTime, () => {
                Destroy (canvasGroup.gameObject); 
            }).setIgnoreTimeScale (ignoreTimeScale);
        }).setIgnoreTimeScale (ignoreTimeScale);
    }
    #endregion

#region Private Methods

    private Transform GetFinalPosition ()
    {
        // Returns the backup target while it is active in the hierarchy and otherwise the main
        // target. It is read again when the flight starts, so a switch made between spawn and
        // flight is followed.
        if (finalBackupPosition.gameObject.activeInHierarchy) {
            return finalBackupPosition;
        }
        return finalPosition;
    }

    private void AddCurrency (int value)
    {
        // Crediting happens here, near the end of the animation, not when AddCoins is called.
        CoinManager.Instance.Add (value);
    }
#endregion
}
