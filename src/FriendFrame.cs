/*
 * Swaps a frame Image between the default and invitable sprites supplied by SpriteLoader.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Welrinor.Mogas;

[RequireComponent(typeof(Image))]
public class FriendFrame : MonoBehaviour
{
    private Image img;
    private void Awake()
    {
        if (img == null) img = GetComponent<Image>();
    }
    public void SetLevel(int level)
    {
        SetImageSprite(WelrinorSingletonSafe<SpriteLoader>.Instance.frames.defaultFrame);
    }
    public void Reset() { SetImageSprite(WelrinorSingletonSafe<SpriteLoader>.Instance.frames.defaultFrame); }
    public void SetInvitable() { SetImageSprite(WelrinorSingletonSafe<SpriteLoader>.Instance.frames.invitableFrame); }
    private void SetImageSprite(Sprite sp)
    {
        // Calling Awake here fetches the Image when a setter runs before Unity has called Awake,
        // for example on an inactive object.
        Awake();
        img.sprite = sp;
    }
}
