/*
 * Holds per-bone IK settings plus a small tween that eases the bone from its previous rotation
 * goal to a new one. A controller calls SetNewRotationGoal when it computes a target, and
 * LateUpdate blends the animated rotation toward the tweened goal by Weight each frame. The first
 * skipTimes goals only seed both goals, and LateUpdate stays idle during that time. After that,
 * each new goal restarts the start delay and the tween from the previous goal.
 */
using System;
using UnityEngine;

namespace Ellerel.Animation.CustomStructure
{
    [Serializable]
    public class IKParameters
    {
        public bool Enable;
        public SmartTransform Node;
        [Range(0f, 1f)]
        public float Weight;
        public bool usingCustomLocRot;
        public Quaternion customLocRot = Quaternion.identity;
        public float StartDelay;
        public float TweenDuration;
        [Range(0f, 180f)]
        public float MaxAngle = 180f;
        public float IgnoreJaggyAngle = 1f;

        private float accuStartDelay;
        private float accuTweenDuration;
        private int accuSkipTimes;
        /// <summary>
        /// Number of goals taken as plain seeds before LateUpdate starts acting.
        /// </summary>
        private int skipTimes = 5;

        private Quaternion lastRotationGoal = Quaternion.identity;
        private Quaternion currentRotationGoal = Quaternion.identity;

        public Quaternion LastRotationGoal
        {
            get { return lastRotationGoal; }
        }

        public void SetNewRotationGoal(Quaternion rotation)
        {
            if (accuSkipTimes < skipTimes)
            {
                lastRotationGoal = rotation;
                currentRotationGoal = rotation;
                accuTweenDuration = TweenDuration;
                accuStartDelay = StartDelay;
                accuSkipTimes++;
            }
            else
            {
                // The previous target becomes the tween start, so motion continues from where the
                // last tween was heading.
                lastRotationGoal = currentRotationGoal;
                currentRotationGoal = rotation;
                accuTweenDuration = 0f;
                accuStartDelay = 0f;
            }
        }

        public void SetOriginalRotationGoal()
        {
            SetNewRotationGoal(Node.GetTransform().rotation);
        }

        /// <summary>
        /// Applies this frame's blend, then records the pre-blend animated rotation as the next
        /// goal when the blend moved the bone by an angle between IgnoreJaggyAngle and MaxAngle;
        /// the bone thus eases back toward the animation.
        /// </summary>
        public void GonnaDisable_LateUpdate()
        {
            Quaternion animatedRotation = Node.GetTransform().rotation;
            LateUpdate();

            float rotateAngle = Quaternion.Angle(animatedRotation, Node.GetTransform().rotation);
            if (MaxAngle >= rotateAngle && rotateAngle >= IgnoreJaggyAngle)
                SetNewRotationGoal(animatedRotation);
        }

        public void LateUpdate()
        {
            if (!Enable)
                return;

            if (accuSkipTimes < skipTimes)
                return;

            Quaternion animatedRotation = Node.GetTransform().rotation;

            accuStartDelay += Time.deltaTime;
            // During the start delay the bone is held toward the previous goal, weighted by
            // Weight.
            if (accuStartDelay < StartDelay)
            {
                Node.GetTransform().rotation = Quaternion.Slerp(animatedRotation, lastRotationGoal, Weight);
                return;
            }

            accuTweenDuration += Time.deltaTime;
            // Example: TweenDuration 0.5 with 0.25 s accumulated gives progress 0.5, halfway
            // between the two goals.
            float progress = Mathf.Clamp01(accuTweenDuration / TweenDuration);
            Quaternion goal = Quaternion.Lerp(lastRotationGoal, currentRotationGoal, progress);
            Node.GetTransform().rotation = Quaternion.Slerp(animatedRotation, goal, Weight);
        }
    }
}
