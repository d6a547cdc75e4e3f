/*
 * Holds a bird's theme, facing direction and fly-away flag for other components.
 */
using UnityEngine;

public class BabyBirdItem : MonoBehaviour
{
	public RescueBirdTheme me;
	public FaceDirection faceFlyDirection;
	public bool flyAwayBird;
}
