using System;
using UnityEngine;

/// <summary>
/// Sits on the Animator's object and forwards the clips' animation events to onAnimationEnd.
/// </summary>
public class AnimationEventListener : MonoBehaviour
{
    public Action<int> onAnimationEnd;

    // Animation event: the clip passes its index (0 = closing transition ended).
    public void OnAnimationEnd(int animationIndex)
    {
        if (onAnimationEnd != null)
        {
            onAnimationEnd(animationIndex);
        }
    }
}
