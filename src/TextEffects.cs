/*
 * Plays in-game text effects: a combo banner that appears at most once per 12-second window, and
 * game-over and win banners that hide themselves after a fixed delay and then run an optional
 * callback. The combo speeds up GUIAnimSystem while it animates and restores the previous speed
 * when it hides.
 */
using System;
using UnityEngine;
using TMPro;

public class TextEffects : MonoBehaviour
{
    public GameObject gameOver;
    public GameObject win;
    public GEAnim combo;
    public AudioSource winsfxEffect;

    //combo fields
    public TextMeshProUGUI comboText;
    public TextMeshProUGUI comboCountText;
    /// <summary>
    /// Starts at DateTime.MinValue so the first combo always passes the 12-second check.
    /// </summary>
    DateTime lastCombo = DateTime.MinValue;
    /// <summary>
    /// Holds the GUIAnimSystem speed saved before a combo, restored once the combo hides.
    /// </summary>
    float prevSpeed;

    public void Combo(int counter)
    {
        var now = DateTime.Now;
        // Combos within 12 seconds of the last one shown are ignored. Example: combos at 0 s, 5 s
        // and 13 s show the first and third.
        if (now.Subtract(lastCombo).TotalSeconds > 12)
        {
            comboCountText.text = counter.ToString();
            comboText.text = TextStrings.Get(Welrinor.WelrinorRandom.pickRandom(Google2u.Localization.rowIds.ID_GOOD,
                                                       Google2u.Localization.rowIds.ID_CUTE,
                                                       Google2u.Localization.rowIds.ID_WONDERFUL,
                                                       Google2u.Localization.rowIds.ID_GREAT,
                                                       Google2u.Localization.rowIds.ID_AWESOME,
                                                       Google2u.Localization.rowIds.ID_LOVABLE));
            // The timestamp is updated before the GUIAnimSystem check, so a skipped animation
            // still starts a new 12-second window.
            lastCombo = DateTime.Now;
            if (GUIAnimSystem.Instance == null)
            {
                return;
            }
            prevSpeed = GUIAnimSystem.Instance.m_GUISpeed;
            // The GUI speed is raised to 4 only while the banner moves in and out, and it is
            // restored in the inner callback below.
            GUIAnimSystem.Instance.m_GUISpeed = 4f;
            combo.gameObject.SetActive(true);
            combo.MoveIn(eGUIMove.SelfAndChildren);

            // Both delays use estimated time so they still run when timeScale is 0.
            LeanTween.delayedCall(this.gameObject, 2.5f, () =>
            {
                combo.MoveOut();

                // The hide waits at most 1 second after MoveOut starts. A move-out time of 1.5
                // hides the banner after 1 second, and 0.4 after 0.4.
                LeanTween.delayedCall(this.gameObject, Mathf.Min(1, combo.m_MoveOut.Time), () =>
                {
                    combo.gameObject.SetActive(false);
                    GUIAnimSystem.Instance.m_GUISpeed = prevSpeed;
                }).setUseEstimatedTime(true);
            }).setUseEstimatedTime(true);
        }
    }

    /// <summary>
    /// Shows the game-over banner for 2.5 seconds, then hides it and calls onCompletion if one was
    /// given. Unlike the combo delays, this one does not use estimated time.
    /// </summary>
    public void GameOver(Action onCompletion = null)
    {
        gameOver.SetActive(true);
        LeanTween.delayedCall(this.gameObject, 2.5f, () =>
        {
            gameOver.SetActive(false);
            if (onCompletion != null)
            {
                onCompletion();
            }
        });
    }

    /// <summary>
    /// Same as GameOver but with the win banner and a 3.5-second delay.
    /// </summary>
    public void Win(Action onCompletion = null)
    {
        win.SetActive(true);
        LeanTween.delayedCall(this.gameObject, 3.5f, () =>
        {
            win.SetActive(false);
            if (onCompletion != null)
            {
                onCompletion();
            }
        });
    }
}
