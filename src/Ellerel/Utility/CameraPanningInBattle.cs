/*
 * Pans the battle camera root to follow a reference target during combat and eases it back when
 * the target settles near its start. EnterBattleProcess records the starting positions. Update
 * ignores moves smaller than _ignoreDistance, tweens the root by the target's scaled offset, or
 * returns it to the pivot pose once the target is still and within _resetDistance. Position and
 * rotation each have a single DOTween slot that new requests replace. The last enemy's death
 * pauses panning under slow motion.
 */
using DG.Tweening;
using System;
using Ellerel.Utility;
using UnityEngine;

namespace Ellerel.Utility
{
    [Serializable]
    class RangeStructure
    {
        public float up;
        public float down;
        public float left;
        public float right;
        public float front;
        public float behind;
    }

    public class CameraPanningInBattle : MonoBehaviour
    {
        private static CameraPanningInBattle Instance;

        /// <summary>
        /// Resting local pose of the camera root under its parent; tweening back to these values
        /// ends a pan.
        /// </summary>
        private static Vector3 PIVOT_LOCAL_POSTION = Vector3.zero;
        private static Quaternion PIVOT_LOCAL_ROTATION = Quaternion.identity;

        [SerializeField]
        private Transform _referenceTarget;
        private Vector3 _pivotWorldPosition = Vector3.zero;
        /// <summary>
        /// Last target position the filter accepted. Measuring against it rather than the raw
        /// position makes small jitters count as no movement.
        /// </summary>
        private Vector3 _lastValidWorldPos = Vector3.zero;
        /// <summary>
        /// Target position at battle start; pan offsets and the reset-distance test are both
        /// measured from it.
        /// </summary>
        private Vector3 _originReferencePoint;

        [SerializeField]
        private Camera _mainCamera;
        [SerializeField]
        private Transform _cameraRootNode;
        [SerializeField]
        private float _resetDistance;
        [SerializeField]
        private float _ignoreDistance;
        [SerializeField]
        private float _movingScale;
        [SerializeField]
        private RangeStructure _movingRange;
        private bool _isInBattle;

        private Tween _tweenPos;
        private Tween _tweenRot;

        [SerializeField]
        private GameObject _blackBlockObject;
        [SerializeField]
        private GameObject _sceneObject;

        private bool _doingFinalDeadPanning;
        private Vector3 _originCameraRootPosition;

        private void Awake()
        {
            Instance = this;
            _isInBattle = false;
            if (_cameraRootNode == null)
            {
                _cameraRootNode = _mainCamera.transform;
            }
            // Subscribed in Awake and removed in OnDestroy, so the handler stays attached while
            // the component is disabled.
            EnemyCtrl.LastEnemyInEncounterDied += LastEnemyInEncounterDiedHandler;
        }

        private void OnDestroy()
        {
            EnemyCtrl.LastEnemyInEncounterDied -= LastEnemyInEncounterDiedHandler;
        }

        private void Start()
        {
        }

        private void OnEnable()
        {
            _lastValidWorldPos = _referenceTarget.position;
            _originReferencePoint = _referenceTarget.position;
            _originCameraRootPosition = _cameraRootNode.position;
            _pivotWorldPosition = _cameraRootNode.transform.position;
        }

        private void OnDisable()
        {
            // Kills both tweens with completion, so any pan in flight jumps to its end value
            // before updates stop.
            StopTweenCamera(true);
        }

        private void LastEnemyInEncounterDiedHandler()
        {
            // Freezes panning and slows time to 0.3; the one-second delayed call undoes both.
            _doingFinalDeadPanning = true;
            PrototypeCoreMechanicMgr.Instance.EnableSlowMotion(0.3f);
            this.SetDelayCall(1, () =>
            {
                _doingFinalDeadPanning = false;
                PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
            });
        }

        private void Update()
        {
            if (!_isInBattle)
            {
                return;
            }

            if (_doingFinalDeadPanning)
            {
                // Re-applied every frame, so slow motion holds until the delayed call clears the
                // flag.
                PrototypeCoreMechanicMgr.Instance.EnableSlowMotion(0.3f);
                return;
            }

            Vector3 filterPosition = GetFilterWorldPostion(_referenceTarget.position);
            float referenceMovingDistance = Vector3.Distance(_referenceTarget.position, _originReferencePoint);
            // An exact zero test is reliable here because the filter returns _lastValidWorldPos
            // itself when it rejects a move. If the move was rejected and the target is within
            // _resetDistance of its start, the root eases back over 0.25 s and the raw target
            // becomes the new base. If the move was rejected but the target is farther away, the
            // current pan holds.
            if (Vector3.Distance(filterPosition, _lastValidWorldPos) == 0 && referenceMovingDistance <= _resetDistance)
            {
                // tween back
                TweenCameraLocPos(PIVOT_LOCAL_POSTION, 0.25f, 0, true);
                TweenCameraLocRot(PIVOT_LOCAL_ROTATION, 0.25f);
                _lastValidWorldPos = _referenceTarget.position;
                return;
            }
            else if (Vector3.Distance(filterPosition, _lastValidWorldPos) == 0) // not moving anymore
            {
                return;
            }

            // moving and translating camera center
            float deltaX = (filterPosition.x - _originReferencePoint.x) * _movingScale;
            float deltaY = (filterPosition.y - _originReferencePoint.y) * _movingScale;
            float deltaZ = (filterPosition.z - _originReferencePoint.z) * _movingScale;
            TweenCameraWorldPos(_originCameraRootPosition + new Vector3(deltaX, deltaY, deltaZ), 0.3f);
            _lastValidWorldPos = filterPosition;
        }

        /// <summary>
        /// Dead-zone filter: returns the last accepted position when the new one is closer than
        /// _ignoreDistance, otherwise the new one. With 0.5, a 0.3 move is ignored and a 0.6 move
        /// is accepted. Slow drift keeps adding up against the unchanged base until it crosses the
        /// threshold.
        /// </summary>
        private Vector3 GetFilterWorldPostion(Vector3 sourcePosition)
        {
            Vector3 filterVector = _lastValidWorldPos;
            Vector3 newVector = sourcePosition;
            float moving = Vector3.Distance(filterVector, newVector);
            if (moving < _ignoreDistance)
            {
                return _lastValidWorldPos;
            }

            return sourcePosition;
        }

        /// <summary>
        /// Update does nothing until this sets _isInBattle, and the origins recorded here define
        /// every later offset.
        /// </summary>
        public void EnterBattleProcess()
        {
            _isInBattle = true;
            _lastValidWorldPos = _referenceTarget.position;
            _originReferencePoint = _referenceTarget.position;
            _originCameraRootPosition = _cameraRootNode.position;
        }

        public void ExitBattleProcess()
        {
            _doingFinalDeadPanning = false;
            _isInBattle = false;
            TweenCameraLocPos(PIVOT_LOCAL_POSTION, 0.3f);
            TweenCameraLocRot(PIVOT_LOCAL_ROTATION, 0.3f);
        }

        /// <summary>
        /// Kills the previous position tween without completing it, so the new tween starts from
        /// wherever the root is now. SetUpdate(true) runs the tween on unscaled time, so slow
        /// motion does not slow the camera.
        /// </summary>
        private void TweenCameraLocPos(Vector3 to, float duration, float delay = 0, bool ignoreScale = true, System.Action callback = null)
        {
            if (_tweenPos != null)
            {
                _tweenPos.Kill(false);
            }

            _tweenPos = DOTween.To(
                () => _cameraRootNode.transform.localPosition,
                x => _cameraRootNode.transform.localPosition = x,
                to, duration)
                .SetDelay(delay)
                .SetUpdate(ignoreScale)
                .SetAutoKill(true);
            _tweenPos.OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Shares _tweenPos with the local-position tween, so a world pan and a return to pivot
        /// never run together; the later call wins.
        /// </summary>
        private void TweenCameraWorldPos(Vector3 to, float duration, float delay = 0, bool ignoreScale = true, System.Action callback = null)
        {
            if (_tweenPos != null)
            {
                _tweenPos.Kill(false);
            }
            _tweenPos = DOTween.To(
                () => _cameraRootNode.transform.position,
                x => _cameraRootNode.transform.position = x,
                to, duration)
                .SetDelay(delay)
                .SetUpdate(ignoreScale)
                .SetAutoKill(true);
            _tweenPos.OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        private void TweenCameraLocRot(Vector3 to, float duration, float delay = 0, bool ignoreScale = true, System.Action callback = null)
        {
            TweenCameraLocRot(Quaternion.Euler(to), duration, delay, ignoreScale, callback);
        }

        private void TweenCameraLocRot(Quaternion to, float duration, float delay = 0, bool ignoreScale = true, System.Action callback = null)
        {
            if (_tweenRot != null)
            {
                _tweenRot.Kill(false); ;
            }
            _tweenRot = DOTween.To(
                () => _cameraRootNode.transform.localRotation,
                x => _cameraRootNode.transform.localRotation = x,
                to.eulerAngles, duration)
                .SetDelay(delay)
                .SetUpdate(ignoreScale)
                .SetAutoKill(true);

            _tweenRot.OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Follows scaled time because no SetUpdate is applied. When the position tween finishes,
        /// the root is reparented under the target, snapped to the pivot pose, and then the
        /// callback runs.
        /// </summary>
        private void StartTweenCameraParent(Transform to, float duration, System.Action callback = null)
        {
            if (_tweenPos != null)
            {
                _tweenPos.Kill(false);
            }
            if (_tweenRot != null)
            {
                _tweenRot.Kill(false);
            }

            _tweenPos = DOTween.To(
                () => _cameraRootNode.transform.position,
                x => _cameraRootNode.transform.position = x,
                to.position, duration)
                .SetAutoKill(true);

            _tweenRot = DOTween.To(
                () => _cameraRootNode.transform.rotation,
                x => _cameraRootNode.transform.rotation = x,
                to.rotation.eulerAngles, duration)
                .SetAutoKill(true);

            _tweenPos.OnComplete(() =>
            {
                _cameraRootNode.transform.parent = to;
                _cameraRootNode.transform.localPosition = PIVOT_LOCAL_POSTION;
                _cameraRootNode.transform.localRotation = PIVOT_LOCAL_ROTATION;
                _pivotWorldPosition = _cameraRootNode.transform.position;
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// With false, the root stays wherever the tweens left it; with true, each tween jumps to
        /// its end value first.
        /// </summary>
        public void StopTweenCamera(bool completeTween = false)
        {
            if (_tweenPos != null)
            {
                _tweenPos.Kill(completeTween);
            }

            if (_tweenRot != null)
            {
                _tweenRot.Kill(completeTween);
            }
        }

        public static CameraPanningInBattle Get()
        {
            return Instance;
        }
    }
}
