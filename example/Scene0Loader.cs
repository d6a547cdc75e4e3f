/*
 * Builds scene 0: a Loader object, a TextStrings object, and a kept WelrinorLoading curtain whose
 * Animator and AnimationEventListener sit on its Anim child and are handed to it through Set; the
 * debug objects come last.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildLoader()
        {
            GameObject loader = new GameObject("Loader", typeof(Loader));
            new GameObject("TextStrings", typeof(TextStrings));
            GameObject loading = Kept("WelrinorLoading");
            GameObject anim = Child(loading, "Anim", typeof(Animator), typeof(AnimationEventListener));
            WelrinorLoading curtain = loading.AddComponent<WelrinorLoading>();
            Set(curtain, "animCtrl", anim.GetComponent<Animator>());
            Set(curtain, "animEventList", anim.GetComponent<AnimationEventListener>());
            BuildDebugObjects();
        }
    }
}
