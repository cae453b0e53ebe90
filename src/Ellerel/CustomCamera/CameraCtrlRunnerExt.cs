/*
 * Keeps the shared camera root node following the runner vertically. Each frame, Update copies the
 * local y of a hidden locator onto CameraCtrl's root node. That locator is tweened toward the
 * player's foot point whenever the foot leaves a vertical band around it. The class can also
 * detach the camera into a fixed world-space locator with SetFixedPositionRootCamera, and later
 * tween it back onto the root node with TweenRunnerLocatorCamera, which re-parents it at the end.
 * Awake stores the component in a static field that Get returns, so Get gives null until some
 * instance has run Awake.
 */
using System;

using DG.Tweening;

using Ellerel.CustomCamera;
using Ellerel.Parameter.CustomStructure;

using UnityEngine;

namespace Ellerel.CustomCamera
{
    /// <summary>
    /// runner 従来ルートの手前にかくカメラは親子関係に影響を受ける。用途に合わせて地味に追従する。説明するの面倒
    /// マジックナンバーに意味ある。Mayaのモデルから計算してる
    /// </summary>
    public class CameraCtrlRunnerExt : BaseCharacterCtrl
    {
        /// <summary>
        /// Overwritten by every Awake, so Get returns the most recently awakened instance.
        /// </summary>
        private static CameraCtrlRunnerExt Instance;

        [SerializeField]
        private PlayerCtrlRunnerExt _runnerExtCtrl;

        [SerializeField]
        private Transform _refPlayerFootPoint;

        [SerializeField]
        private bool _debugDrawGizmo;

        /// <summary>
        /// Tweening this locator is what moves the camera, because Update applies only its local y
        /// to the root node; its x and z have no effect on the camera.
        /// </summary>
        private Transform _calcLocator;
        private float _cameraHalfWidthRange = 10f;
        [SerializeField]
        private float _cameraTopRange = 35f;
        [SerializeField]
        private float _cameraBelowRange = -10f;

        /// <summary>
        /// Shared by the position tween and the field-of-view tween.
        /// </summary>
        [SerializeField]
        private float _tweenInAirDuration = 0.2f;


        /// <summary>
        /// Parent that holds the camera still in world space while it is detached from the root
        /// node.
        /// </summary>
        private Transform _hideFixedPositionLocator;


        protected override void Awake()
        {
            base.Awake();
            Instance = this;

            // These fields get a tween object before any real tween is made, so KillTween and the
            // null check in SetFixedPositionRootCamera have something to act on.
            _fovTween = HamsterdamExtensions.CreateDummyTween();
            _moveTween = HamsterdamExtensions.CreateDummyTween();
            _tweenPos = HamsterdamExtensions.CreateDummyTween();

            GameObject go = new GameObject();
            go.name = "Hide_CameraRunnerLocator";
            // The object is hidden from the Hierarchy, cannot be edited and is not saved with the
            // scene.
            go.hideFlags = HideFlags.HideInHierarchy | HideFlags.NotEditable | HideFlags.DontSave;
            // _runnerExtCtrl must be assigned in the Inspector. Sharing the runner's parent puts
            // the locator's local y in the same space the runner moves in.
            go.transform.SetParent(_runnerExtCtrl.transform.parent);
            _calcLocator = go.transform;

            // This locator has no parent, so its world position is independent of the runner.
            go = new GameObject();
            go.name = "HideFixedCameraLocator";
            _hideFixedPositionLocator = go.transform;
        }

        public void Initial()
        {

        }


        private Tween _fovTween;
        private Tween _moveTween;

        protected override void Update()
        {
            base.Update();

            this.UpdateCenterPoint();

            // Only y is replaced; the root node's local x and z are left as they were.
            Vector3 pos = CameraCtrl.Get().CameraRootNode.localPosition;
            pos.y = _calcLocator.localPosition.y;
            CameraCtrl.Get().CameraRootNode.localPosition = pos;
        }

        private void UpdateCenterPoint()
        {
            var refHeight = _refPlayerFootPoint.position.y - _calcLocator.position.y;
            if (refHeight < _cameraTopRange && refHeight > _cameraBelowRange)
                return;

            // Runs on every frame the foot is outside the band, each time starting a tween toward
            // the foot's current world position.
            this.TweenPosition(_refPlayerFootPoint.position, _tweenInAirDuration);
        }

        private void UpdateFOV()
        {
            // Uses _cameraTopRange as an absolute world height here, not as an offset from the
            // locator.
            if (_refPlayerFootPoint.position.y <= _cameraTopRange)
            {

                this.TweenFOV(35f);
            }
            else
            {
                // For example, at foot y 70 the magnitude is 2, giving 70; at y 40 it gives about
                // 40, which Max raises to 55, so the value never falls below 55 above the
                // threshold.
                var fovMag = _refPlayerFootPoint.position.y / _cameraTopRange;
                this.TweenFOV(Mathf.Max(fovMag * 35f, 55f));
            }
        }

        private void TweenPosition(Vector3 goal, float duration)
        {
            _moveTween = DOTween.To(
                () => { return _calcLocator.position; },
                pos => { _calcLocator.position = pos; },
                goal, duration);

        }

        private void TweenFOV(float goal)
        {
            // Tweens the field of view of the CurvedWorld_EagleEye camera over
            // _tweenInAirDuration.
            _fovTween = DOTween.To(
                () => { return VacuumShaders.CurvedWorld.CurvedWorld_EagleEye.get.fieldOfView; },
                fov => { VacuumShaders.CurvedWorld.CurvedWorld_EagleEye.get.fieldOfView = fov; },
                goal, _tweenInAirDuration);
        }

        private void KillTween()
        {
            _moveTween.Kill();
        }

        public void OnDrawGizmos()
        {
            if (!_debugDrawGizmo) return;

            var pos = _refPlayerFootPoint.position;

            Vector3 top = pos;
            // Corners of the band rectangle in the y-z plane: top is (y + top range, z + half
            // width), bottom is (y + below range, z - half width).
            top.y += _cameraTopRange;
            top.z += _cameraHalfWidthRange;

            Vector3 bottom = pos;
            bottom.y += _cameraBelowRange;
            bottom.z -= _cameraHalfWidthRange;


            Gizmos.color = Color.cyan;
            // Cyan line through the foot point, showing the band's width.
            Gizmos.DrawLine(pos + new Vector3(0, 0, _cameraHalfWidthRange), pos - new Vector3(0, 0, _cameraHalfWidthRange));

            Gizmos.color = Color.magenta;
            // The magenta lines draw the top edge, the right side going down, the bottom edge and
            // the left side going up.
            Gizmos.DrawLine(top, top - new Vector3(0, 0, _cameraHalfWidthRange * 2f));
            Gizmos.DrawLine(top, top - new Vector3(0, _cameraTopRange - _cameraBelowRange, 0));
            Gizmos.DrawLine(bottom, bottom + new Vector3(0, 0, _cameraHalfWidthRange * 2f));
            Gizmos.DrawLine(bottom, bottom + new Vector3(0, _cameraTopRange - _cameraBelowRange, 0));
        }


        private Tweener _tweenPos;


        public void SetFixedPositionRootCamera()
        {
            if (_tweenPos != null)
            {
                _tweenPos.Kill();
            }

            // The locator is moved onto the camera first, so the reparent with worldPositionStays
            // true leaves the camera's world position unchanged.
            _hideFixedPositionLocator.position = CameraCtrl.Get().Camera.transform.position;
            CameraCtrl.Get().Camera.transform.SetParent(_hideFixedPositionLocator, true);
        }

        public void TweenRunnerLocatorCamera(float duration)
        {
            if (_tweenPos != null) _tweenPos.Kill();

            System.Action OnCompleteHandler = (() =>
            {
                // Re-parents while keeping world position, then zeroes the local pose so the
                // camera sits exactly on the root node.
                CameraCtrl.Get().Camera.transform.SetParent(CameraCtrl.Get().CameraRootNode, true);
                CameraCtrl.Get().Camera.transform.localPosition = Vector3.zero;
                CameraCtrl.Get().Camera.transform.localRotation = Quaternion.identity;
                DOTween.Kill(_tweenPos);
            });

            // Tweens the camera's world position toward the root node, while the camera stays
            // parented to whatever holds it now.
            _tweenPos = DOTween.To(
                 () => { return CameraCtrl.Get().Camera.transform.position; },
                 x => { CameraCtrl.Get().Camera.transform.position = x; },
                 CameraCtrl.Get().CameraRootNode.position,
                 duration
                 ).SetAutoKill(true)
                 .OnUpdate(() =>
                 {
                     // Time left in the tween. Once it is at or below 0.01 the end value is no
                     // longer changed, leaving the last step to finish.
                     var risingTime = _tweenPos.Duration(true) - _tweenPos.Elapsed(true);
                     if (risingTime <= 0.01f) return;

                     // Retargets the end to the root node's current position, which may have
                     // moved, and gives the time left as the new duration, with the start snapped
                     // to the camera's current position.
                     _tweenPos.ChangeEndValue(CameraCtrl.Get().CameraRootNode.position, risingTime, true);
                 })
                 .OnComplete(() =>
                 {
                     OnCompleteHandler();
                 });
        }

        public void B2P3_EndingProcess()
        {
            GameObject camAnim = this.transform.Find("CameraGraphics").gameObject;
        }
        


        public static CameraCtrlRunnerExt Get()
        {
            return Instance;
        }
    }
}
