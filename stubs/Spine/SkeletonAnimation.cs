// Stand-in for the Spine runtime for Unity (Spine.Unity): skeleton components that advance their AnimationState each frame; the skeleton data is a blank asset.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1f;
        Spine.AnimationState animationState;

        public Spine.AnimationState AnimationState
        {
            get { return animationState ?? (animationState = new Spine.AnimationState()); }
        }

        public Spine.AnimationState state { get { return AnimationState; } }

        // The clip playing on track 0.
        public string AnimationName
        {
            get
            {
                TrackEntry e = AnimationState.GetCurrent(0);
                return e != null ? e.animation.name : null;
            }
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;
        Spine.AnimationState animationState;

        public Spine.AnimationState AnimationState
        {
            get { return animationState ?? (animationState = new Spine.AnimationState()); }
        }

        // Starts over from the skeleton data: new tracks, then the starting animation if one is set.
        public void Initialize(bool overwrite)
        {
            if (!overwrite && animationState != null)
            {
                return;
            }
            animationState = new Spine.AnimationState();
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                animationState.SetAnimation(0, startingAnimation, startingLoop);
            }
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
