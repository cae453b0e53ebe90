/*
 * Two serializable ring helpers drive a frantic-tap button's countdown visuals with DOTween. The
 * owning FranticTapButton passes itself to Initial on each ring, then calls Start to begin a timer
 * of its PreFailDuration. During the timer the outer ring shrinks and turns while the inner ring
 * fades toward its fail color, and either tween finishing calls DoFailProcess back on the button.
 * PlayFailEffect and PlaySuccessfulEffect collapse each ring's root to a tenth of its scale, and
 * Stop kills whichever tween that ring stored last.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Ellerel.UI.CustomStructure
{
    [System.Serializable]
    public class FranticTapButtonOuterCircleStructure
    {
        #region Serialized Fields
        /// <summary>
        /// Target sizeDelta the ring reaches when the countdown runs out.
        /// </summary>
        [SerializeField] private Vector2 _goalSize = new Vector2(250, 250);
        [SerializeField] private Image _image;
        [SerializeField] private float _successfulDuration = 0.2f;
        [SerializeField] private Color _failGoalColor;
        [SerializeField] private Color _successfulGoalColor;
        [SerializeField] private Image _successGlowImage;
        [SerializeField] private Image _failedGlowImage;
        [SerializeField] private RectTransform _rootRect;
        #endregion

        #region Private Fields
        private Color _defaultColor;
        private Vector2 _defaultSize;

        private FranticTapButton _franticTapButton;

        private RectTransform _rectTransform;
        /// <summary>
        /// Holds the latest tween from Start or from an effect; each of them overwrites this
        /// reference, so Stop only kills the most recent one.
        /// </summary>
        private Tweener _shrinkTween;
        #endregion

        #region Public Methods
        #region Method - Operating
        public void Initial(FranticTapButton franticTapButton)
        {
            _franticTapButton = franticTapButton;
            _defaultColor = _image.color;
            _rectTransform = _image.GetComponent<RectTransform>();
            _defaultSize = _rectTransform.sizeDelta;
            // A placeholder tween, so Stop can call Kill before Start has created a real one.
            _shrinkTween = EllerelExtensions.CreateDummyTween();
        }

        public void Stop()
        {
            _shrinkTween.Kill();
        }

        public void Start()
        {
            // The ring shrinks from the size captured in Initial to _goalSize over
            // PreFailDuration. Reaching the end counts as a failure.
            _rectTransform.sizeDelta = _defaultSize;
            _shrinkTween = DOTween.To(() => _rectTransform.sizeDelta, newSize => _rectTransform.sizeDelta = newSize, _goalSize, _franticTapButton.PreFailDuration)
                .OnUpdate(() =>
                {
                    // Fraction of PreFailDuration elapsed, mapped to a turn of 0 to 180 degrees;
                    // for example, 1.5 s into a 3 s countdown gives a 90 degree rotation.
                    float t = _shrinkTween.Elapsed(true) / _franticTapButton.PreFailDuration;
                    Quaternion newRotation = Quaternion.Euler(new Vector3(0, 0, t * 180));
                    _rectTransform.localRotation = newRotation;
                })
                .OnComplete(() =>
                {
                    _franticTapButton.DoFailProcess();
                });
        }

        public void PlayFailEffect()
        {
            _failedGlowImage.SetAlpha(1);
            Vector3 goalScale = new Vector3(0.1f, 0.1f, 0.1f);
            // Scales the whole root rect rather than only the ring image, down to 0.1; InOutBack
            // overshoots past both ends of the range.
            _shrinkTween = DOTween.To(() => _rootRect.localScale, newScale => _rootRect.localScale = newScale, goalScale, _successfulDuration)
                .SetEase(Ease.InOutBack)
                .OnUpdate(() =>
                {
                    // After the glow is set fully visible above, each update resets its alpha to
                    // the elapsed fraction of _successfulDuration, so 0.1 s into the default 0.2 s
                    // it reads 0.5.
                    float t = _shrinkTween.Elapsed(true) / _successfulDuration;
                    _failedGlowImage.SetAlpha(t);
                });
        }

        public void PlaySuccessfulEffect()
        {
            Vector3 goalScale = new Vector3(0.1f, 0.1f, 0.1f);
            // Same collapse as the fail effect, but it fades in the success glow instead.
            _shrinkTween = DOTween.To(() => _rootRect.localScale, newScale => _rootRect.localScale = newScale, goalScale, _successfulDuration)
                .SetEase(Ease.InOutBack)
                .OnUpdate(() =>
                {
                    float t = _shrinkTween.Elapsed(true) / _successfulDuration;
                    _successGlowImage.SetAlpha(t);
                })
                .OnComplete(() =>
                {
                });
        }
        #endregion
        #endregion
    }

    [System.Serializable]
    public class FranticTapButtonInnerCircleStructure
    {
        #region Serialized Fields
        [SerializeField] private Image _image;
        [SerializeField] private float _successfulDuration = 0.2f;
        [SerializeField] private Color _failGoalColor;
        [SerializeField] private Color _successfulGoalColor;
        [SerializeField] private Material _successfulEffectMaterial;
        [SerializeField] private RectTransform _rootRect;
        #endregion

        #region Private Fields
        private Color _defaultColor;
        private Vector2 _defaultSize;

        private RectTransform _rectTransform;
        private Tweener _shrinkTween;

        private FranticTapButton _franticTapButton;
        #endregion

        #region Public Methods
        #region Method - Operating
        public void Initial(FranticTapButton franticTapButton)
        {
            _franticTapButton = franticTapButton;
            _defaultColor = _image.color;
            _rectTransform = _image.GetComponent<RectTransform>();
            _defaultSize = _rectTransform.sizeDelta;
            _shrinkTween = EllerelExtensions.CreateDummyTween();
        }

        public void Stop()
        {
            _shrinkTween.Kill();
        }

        public void Start()
        {
            // Clears any material and restores the color and size captured in Initial, so a
            // restarted countdown begins from the same look.
            _image.material = null;
            _image.color = _defaultColor;
            _image.rectTransform.sizeDelta = _defaultSize;

            Color startColor = _image.color;
            // Read once into a local, so the update callback and the timer length use the same
            // value.
            float preFailDuration = _franticTapButton.PreFailDuration;
            // The tweened value is a constant 0 and is discarded; the tween serves only as a
            // preFailDuration timer whose callbacks do the work.
            _shrinkTween = DOTween.To(() => 0f, x => x = 0f, 0f, preFailDuration)
                .OnUpdate(() =>
                {
                    // t is the remaining fraction, so 1 - t is the elapsed fraction; with a 2 s
                    // duration at 0.5 s, t is 0.75 and the color sits a quarter of the way to
                    // _failGoalColor.
                    float t = (preFailDuration - _shrinkTween.Elapsed(true)) / preFailDuration;
                    _image.color = Color.Lerp(startColor, _failGoalColor, 1 - t);
                })
                .OnComplete(() =>
                {
                    _franticTapButton.DoFailProcess();
                });
        }

        public void PlayFailEffect()
        {
            Vector3 goalScale = new Vector3(0.1f, 0.1f, 0.1f);
            // Shrinks the inner root to 0.1 scale with no glow fade, unlike the outer ring.
            _shrinkTween = DOTween.To(() => _rootRect.localScale, newScale => _rootRect.localScale = newScale, goalScale, _successfulDuration)
                .SetEase(Ease.InOutBack);
        }

        public void PlaySuccessfulEffect()
        {
            Vector3 goalScale = new Vector3(0.1f, 0.1f, 0.1f);
            _shrinkTween = DOTween.To(() => _rootRect.localScale, newScale => _rootRect.localScale = newScale, goalScale, _successfulDuration)
                .SetEase(Ease.InOutBack);
        }
        #endregion
        #endregion
    }
}
