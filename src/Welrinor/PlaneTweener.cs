using System;

/// <summary>
/// A popup panel: Close turns the panel off when its tween ends, before the callback runs.
/// </summary>
public class PlaneTweener : TweenMe
{
    public override void Close(Action onClosed = null)
    {
        base.Close(() =>
        {
            if (this != null)
            {
                gameObject.SetActive(false);
            }
            if (onClosed != null)
            {
                onClosed();
            }
        });
    }

    /// <summary>
    /// Plays the close tween but leaves the panel on.
    /// </summary>
    public void CloseWithoutDisable()
    {
        base.Close(null);
    }
}
