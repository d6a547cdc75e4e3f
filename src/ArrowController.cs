using UnityEngine;

namespace WelrinorAnimate
{
    /// <summary>
    /// The aiming arrow. The Arrow boost lengthens its guide line once per level.
    /// </summary>
    public class ArrowController : MonoBehaviour
    {
        public bool useBombRadius;
        public float length = 1f;
        public float increasedLength = 2f;

        public bool CanIncreaseLength()
        {
            return length < increasedLength;
        }

        public void IncreaseArrowLength()
        {
            length = increasedLength;
        }
    }
}
