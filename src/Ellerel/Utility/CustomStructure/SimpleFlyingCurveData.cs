/*
 * Serializable tuning for one curved flight: a duration, an easing curve for ground movement, a
 * height curve sampled by progress, start and goal offsets, and an exposed interaction fraction.
 * It also holds a runtime goal Transform and a completion callback. Initial must run before
 * CompleteCallback is invoked, because it installs the default callback.
 */
using System;

using UnityEngine;

namespace Ellerel.Utility.CustomStructure
{
    [Serializable]
    public class SimpleFlyingCurveData
    {
        [SerializeField]
        private float _duration = 0.5f;

        [SerializeField]
        private AnimationCurve _moveCurve;
        [SerializeField]
        private AnimationCurve _heightCurve;

        [SerializeField]
        private float _ableToInteractPercent = 0.7f;

        [SerializeField]
        private Vector3 _fromOffset = Vector3.zero;

        [SerializeField]
        private Vector3 _goalOffset = Vector3.zero;

        /// <summary>
        /// Not serialized, so the owner assigns the goal before each flight.
        /// </summary>
        private Transform _goal;

        private System.Action _completeCallback;

        private GameObject _gameObject;

        public void Initial(GameObject go)
        {
            _gameObject = go;

            // The default completion destroys the whole owning GameObject; an owner can replace it
            // through CompleteCallback.
            _completeCallback = () => {
                GameObject.Destroy(_gameObject);
            };
        }


        public float Duration
        {
            get { return _duration; }
        }

        public AnimationCurve MoveCurve
        {
            get { return _moveCurve; }
        }

        public AnimationCurve HeightCurve
        {
            get { return _heightCurve; }
        }

        public Transform Goal
        {
            get { return _goal; }
            set { _goal = value; }
        }

        public float AbleToInteractPercent
        {
            get { return _ableToInteractPercent; }
        }

        /// <summary>
        /// The offset can be changed at runtime as well as set in the inspector, and the same holds
        /// for GoalOffset.
        /// </summary>
        public Vector3 FromOffset
        {
            get { return _fromOffset; }
            set { _fromOffset = value; }
        }

        public Vector3 GoalOffset
        {
            get { return _goalOffset; }
            set { _goalOffset = value; }
        }

        public System.Action CompleteCallback
        {
            get { return _completeCallback; }
            set { _completeCallback = value; }
        }
    }
}
