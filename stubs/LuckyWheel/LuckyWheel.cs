// Stand-in for the Ignite lucky wheel plug-in (Ignite.Core.LuckyWheel): a tap spins the wheel over the frames and it stops on the section it was given.
using System;
using UnityEngine;

namespace Ignite.Core
{
    public class LuckyWheel : MonoBehaviour
    {
        public int sectionCount = 8;
        public float spinTime = 4f;
        public int turns = 5;

        public bool CanSpin;
        public bool isRotating;

        int section;
        Action onTapDown, onStarted;
        Action<int> onFinished;
        float elapsed, startAngle;

        // Arms the wheel to land on section; the callbacks report the tap, the start and the section it stops on.
        public void Initialize(int section, Action onTapDown, Action onStarted, Action<int> onFinished)
        {
            this.section = section;
            this.onTapDown = onTapDown;
            this.onStarted = onStarted;
            this.onFinished = onFinished;
            CanSpin = true;
        }

        // What a tap on the wheel does.
        public void Spin()
        {
            if (!CanSpin || isRotating)
            {
                return;
            }
            CanSpin = false;
            if (onTapDown != null) onTapDown();
            isRotating = true;
            elapsed = 0f;
            startAngle = transform.localEulerAngles.z;
            if (onStarted != null) onStarted();
        }

        void Update()
        {
            if (!isRotating)
            {
                return;
            }
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / spinTime);
            float eased = 1f - (1f - t) * (1f - t) * (1f - t);
            // Section i sits i slices clockwise from the pointer at angle 0.
            float end = -(turns * 360f + section * 360f / sectionCount);
            transform.localEulerAngles = new Vector3(0f, 0f, startAngle + (end - startAngle) * eased);
            if (t < 1f)
            {
                return;
            }
            isRotating = false;
            if (onFinished != null) onFinished(section);
        }
    }
}
