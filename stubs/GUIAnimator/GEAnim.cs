// Stand-in for the GUI Animator plug-in (GEAnim, GUIAnimSystem, eGUIMove): UI parts that scale in and out over their move times, at the system's GUI speed.
using System;
using UnityEngine;

public enum eGUIMove
{
    Self,
    SelfAndChildren
}

public class GUIAnimSystem : MonoBehaviour
{
    // The one in the scene; null when the scene has none.
    public static GUIAnimSystem Instance { get; private set; }

    public float m_GUISpeed = 1f;

    void Awake()
    {
        Instance = this;
    }
}

public class GEAnim : MonoBehaviour
{
    [Serializable]
    public class Move
    {
        public float Time = 0.5f;
    }

    public Move m_MoveIn = new Move();
    public Move m_MoveOut = new Move();

    Vector3 shownScale;
    bool hasScale, playing;
    float from, to, duration, elapsed;

    public void MoveIn(eGUIMove how = eGUIMove.SelfAndChildren)
    {
        Play(true, how);
    }

    public void MoveOut(eGUIMove how = eGUIMove.SelfAndChildren)
    {
        Play(false, how);
    }

    void Play(bool moveIn, eGUIMove how)
    {
        if (!hasScale)
        {
            shownScale = transform.localScale;
            hasScale = true;
        }
        float speed = GUIAnimSystem.Instance != null && GUIAnimSystem.Instance.m_GUISpeed > 0f ? GUIAnimSystem.Instance.m_GUISpeed : 1f;
        // Here the part grows from zero scale or shrinks to zero over the move's Time divided by
        // m_GUISpeed, whereas GUI Animator's MoveIn and MoveOut slide the part in from, or out to,
        // the position its move settings name.
        duration = (moveIn ? m_MoveIn.Time : m_MoveOut.Time) / speed;
        from = moveIn ? 0f : 1f;
        to = 1f - from;
        elapsed = 0f;
        playing = true;
        transform.localScale = shownScale * from;
        if (how == eGUIMove.SelfAndChildren)
        {
            foreach (GEAnim child in GetComponentsInChildren<GEAnim>(true))
            {
                if (child != this)
                {
                    child.Play(moveIn, eGUIMove.Self);
                }
            }
        }
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        elapsed += Time.unscaledDeltaTime;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        transform.localScale = shownScale * (from + (to - from) * t);
        playing = t < 1f;
    }
}
