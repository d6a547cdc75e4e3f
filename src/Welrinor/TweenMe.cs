using System;
using UnityEngine;

/// <summary>
/// Shows and closes its object with a short tween on unscaled time, so it also plays while the
/// game is paused. Show turns the object on; Close leaves it on (hidden by the tween) and
/// CloseDisable turns it off. Starting a tween drops the callback of the one it replaces.
/// </summary>
public class TweenMe : MonoBehaviour
{
    public enum ShowEffect
    {
        Scale,
        FromBottom,
        FromUp
    }

    // How far the slide effects start from or end at, in local units.
    private const float OFFSET = 2000f;

    public ShowEffect showEffect;
    public float showTime = 0.3f;
    public float closeTime = 0.25f;

    private bool hasOrig;
    private Vector3 origScale;
    private Vector3 origPos;
    private bool running;
    private bool showing;
    private float elapsed;
    private Action onDone;

    public void Show(Action onShown = null)
    {
        gameObject.SetActive(true);
        Begin(true, onShown);
    }

    public virtual void Close(Action onClosed = null)
    {
        Begin(false, onClosed);
    }

    public void CloseDisable()
    {
        Close(() =>
        {
            if (this != null)
            {
                gameObject.SetActive(false);
            }
        });
    }

    private void Begin(bool show, Action done)
    {
        // An inactive object gets no frames: its callback runs at once and its look is kept.
        if (!isActiveAndEnabled)
        {
            running = false;
            onDone = null;
            if (done != null)
            {
                done();
            }
            return;
        }
        if (!hasOrig)
        {
            hasOrig = true;
            origScale = transform.localScale;
            origPos = transform.localPosition;
        }
        showing = show;
        elapsed = 0f;
        onDone = done;
        running = true;
        Apply(show ? 0f : 1f);
    }

    private void Update()
    {
        if (!running)
        {
            return;
        }
        elapsed += Time.unscaledDeltaTime;
        float duration = showing ? showTime : closeTime;
        if (elapsed >= duration)
        {
            running = false;
            Apply(showing ? 1f : 0f);
            Action done = onDone;
            onDone = null;
            if (done != null)
            {
                done();
            }
            return;
        }
        // Ease out: fast at first, slowing into the end.
        float k = 1f - (1f - elapsed / duration) * (1f - elapsed / duration);
        Apply(showing ? k : 1f - k);
    }

    // 1 is fully shown, 0 fully hidden.
    private void Apply(float v)
    {
        transform.localScale = showEffect == ShowEffect.Scale ? origScale * v : origScale;
        float offset = OFFSET * (1f - v);
        if (showEffect == ShowEffect.FromBottom)
        {
            transform.localPosition = origPos + Vector3.down * offset;
        }
        else if (showEffect == ShowEffect.FromUp)
        {
            transform.localPosition = origPos + Vector3.up * offset;
        }
        else
        {
            transform.localPosition = origPos;
        }
    }

    /// <summary>
    /// A running tween stops without its callback, and the shown look comes back, so an object
    /// turned on again directly is visible.
    /// </summary>
    private void OnDisable()
    {
        running = false;
        onDone = null;
        if (hasOrig)
        {
            transform.localScale = origScale;
            transform.localPosition = origPos;
        }
    }
}
