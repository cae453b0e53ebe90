/*
 * Drives the visual side of one timed swipe prompt for a PreciseSwipeArea. Initial is called
 * first: it rotates this object and the area's swipe rect to the required direction and resets the
 * countdown fill. Start runs a countdown that drains the fill image and calls back into the area's
 * DoFailProcess when time runs out. A verdict then shrinks the root with the success or fail glow,
 * and success also adds an expanding, fading arrow frame. Stop kills whichever tweens are
 * currently stored in the two tween fields.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Ellerel.UI.CustomStructure
{
    #region Precise Swipe Type

    [Serializable]
    public class PreciseSwipeObject
    {
        [SerializeField]
        private RectTransform _rt;
        [SerializeField]
        private Image _countDownImage;
        [SerializeField]
        private Image _successGlowImage;
        [SerializeField]
        private Image _failedGlowImage;
        [SerializeField]
        private Image _glowArrowFrameImage;

        [SerializeField]
        private RectTransform _rootRect;

        [SerializeField]
        private float _successfulDuration = 0.3f;

        /// <summary>
        /// Owner set by Initial; it supplies the countdown length and receives the fail callback
        /// when the countdown ends.
        /// </summary>
        private PreciseSwipeArea _preciseSwipeArea;

        /// <summary>
        /// Holds either the countdown or the shrink tween, whichever was started last, so Stop
        /// kills only the newest one.
        /// </summary>
        private Tweener _mainTween = null;
        private Tweener _arrowFrameTween = null;

        /// <summary>
        /// Must run before Start, because CountDownToFail reads its duration through the area
        /// stored here.
        /// </summary>
        public void Initial(PreciseSwipeArea preciseSwipeArea)
        {
            _preciseSwipeArea = preciseSwipeArea;
            // Gives both tween fields a value before any real tween exists, so Stop has something
            // to kill even if Start never ran.
            _mainTween = EllerelExtensions.CreateDummyTween();
            _arrowFrameTween = EllerelExtensions.CreateDummyTween();
            _countDownImage.fillAmount = 0;
            // Angles match the arrow rotations in PreciseSwipeArea.InitialSwipeEvents: right 0, up
            // 90, left 180, down 270 degrees about Z. Other enum values leave both rotations as
            // they were.
            switch (preciseSwipeArea.SwipeType)
            {
                case ePreciseSwipeType.SWIPE_RIGHT:
                    _rt.localRotation = Quaternion.identity;
                    preciseSwipeArea.SwipeArea.localRotation = Quaternion.identity;
                    break;
                case ePreciseSwipeType.SWIPE_UP:
                    _rt.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    preciseSwipeArea.SwipeArea.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    break;
                case ePreciseSwipeType.SWIPE_LEFT:
                    _rt.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    preciseSwipeArea.SwipeArea.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    break;
                case ePreciseSwipeType.SWIPE_DOWN:
                    _rt.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
                    preciseSwipeArea.SwipeArea.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));

                    break;
            }
        }

        public void Stop()
        {
            _mainTween.Kill();
            _arrowFrameTween.Kill();
        }

        public void Start()
        {
            CountDownToFail();
        }

        void CountDownToFail()
        {
            float failDuration = _preciseSwipeArea.PreFailDuration;
            // A 0-to-0 tween used purely as a timer; the getter and setter do nothing, and only
            // the elapsed time matters.
            _mainTween = DOTween.To(() =>
            {
                return 0f;
            }, x => x = 0f, 0f, failDuration)
                .OnUpdate(() =>
                {
                    // Remaining fraction of the countdown, for example 0.5 s elapsed of 2 s gives
                    // (2 - 0.5) / 2 = 0.75 fill.
                    float progress = (failDuration - _mainTween.Elapsed(true)) / failDuration;
                    _countDownImage.fillAmount = progress;
                })
                .OnComplete(() =>
                {
                    _preciseSwipeArea.DoFailProcess();
                });
        }

        public void PlaySuccessfulEffect()
        {
            FadeOutMainObjectEffect(_successGlowImage);
            _glowArrowFrameImage.SetAlpha(1);
            RectTransform rt = _glowArrowFrameImage.GetComponent<RectTransform>();
            // With the default 0.3 s this gives 0.45 s, so the frame outlasts the 0.3 s shrink of
            // the root.
            float duration = _successfulDuration * 1.5f;
            _arrowFrameTween = DOTween.To(() =>
            {
                return rt.localScale;
            }, x =>
            {
                rt.localScale = x;
            }, new Vector3(1.5f, 1.5f, 1.5f), duration)
                .SetEase(Ease.OutCirc)
                .OnUpdate(() =>
                {
                    // Alpha is the remaining fraction minus 0.1, so it starts at 0.9; at 0.225 s
                    // of 0.45 s it is 0.5 - 0.1 = 0.4.
                    float progress = (duration - _arrowFrameTween.Elapsed(true)) / duration;
                    _glowArrowFrameImage.SetAlpha(progress - 0.1f);
                });
        }

        public void PlayFailEffect()
        {
            FadeOutMainObjectEffect(_failedGlowImage);
        }

        /// <summary>
        /// Shared by success and failure; only the glow that fades differs. It shrinks the root to
        /// 0.1 scale and fades the glow from full alpha to 0 over _successfulDuration.
        /// </summary>
        void FadeOutMainObjectEffect(Image glowImage)
        {
            _mainTween = DOTween.To(() =>
            {
                return _rootRect.localScale;
            }, x =>
            {
                _rootRect.localScale = x;
            }, new Vector3(0.1f, 0.1f, 0.1f), _successfulDuration)
                .SetEase(Ease.InOutBack).OnUpdate(() =>
                {
                    float progress = (_successfulDuration - _mainTween.Elapsed(true)) / _successfulDuration;
                    glowImage.SetAlpha(progress);
                });
        }

    }

    #endregion
}
