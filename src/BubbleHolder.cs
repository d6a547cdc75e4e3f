/*
 * Holds bubble sprite sets and a backlight color as public fields, with no behavior of its own.
 */
using UnityEngine;
using Welrinor;

public class BubbleHolder : WelrinorSingletonSafe<BubbleHolder>
{
    public Sprite[] BubbleSprites;
    public Sprite[] BubbleRingSprites;
    public Sprite[] ChangingBubbleSprites;
	public Sprite[] BlankBubbleSprites;
	public Sprite[] BubbleHighlightSprites;
	public Color BACKLIGHT_COLOR = new Color(0.5f, 0.5f, 0.5f, 0.9f);
}
