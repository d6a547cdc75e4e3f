/*
 * Plays the Animator state named by the Anim value on every child Animator, including inactive
 * ones, whenever that value changes.
 */
using UnityEngine;

public class TestAnimations : MonoBehaviour
{
    Animator[] anims;
    public enum AnimationNames
    {
        Normal,
        Walk,
        Throw,
        Win,
        Lose,
        Death
    }
    public AnimationNames Anim;
    string preAnim;

    void Start()
    {
        anims = GetComponentsInChildren<Animator>(true);
    }

    void Update()
    {
        // preAnim starts null, so the first Update always plays. Each state must be named exactly
        // like its enum value.
        if (Anim.ToString() != preAnim)
        {
            preAnim = Anim.ToString();
            foreach (Animator anim in anims)
                anim.Play(preAnim);
        }
    }
}
