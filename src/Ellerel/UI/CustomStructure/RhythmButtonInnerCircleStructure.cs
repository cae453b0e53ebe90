/*
 * Animates the inner circle of a rhythm button with DOTween. Initial stores the button, records
 * the image's default size, hides both glow images and shrinks the root to 0.1 scale. Start then
 * grows the root to full scale and, once that ends, runs two back-to-back timers lasting the
 * button's pre-clickable and pre-fail durations. A fail, great or perfect effect ends the cycle by
 * shrinking the root back toward 0.1 while a glow fades in. Every tween is held in _shrinkTween or
 * _expandTween, which Stop and Destroy kill without completing.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace Ellerel.UI.CustomStructure
{
    [System.Serializable]
    public class RhythmButtonInnerCircleStructure
    {
        [SerializeField] private Image _image;
        [SerializeField] private Image _timingLockImage;
        
        /// <summary>
        /// Seconds for the root to grow from 0.1 scale to full scale in Start.
        /// </summary>
        [SerializeField] private float _fadeInDuration = 0.2f;
        
        [SerializeField] private Color _failGoalColor;
        [SerializeField] private RectTransform _rootRect;
        [SerializeField] private Color _clickableGoalColor;
        [SerializeField] private Color _successfulGoalColor;
        [SerializeField] private Material _successfulEffectMaterial;
        /// <summary>
        /// Length of every end effect, the fail effect included, and of the perfect effect's image
        /// growth.
        /// </summary>
        [SerializeField] private float _successfulDuration = 0.2f;
        [SerializeField] private Image _successGlowImage;
        [SerializeField] private Image _failedGlowImage;

        private Color _defaultColor;
        /// <summary>
        /// Recorded once in Initial; the main effect resets the image to it, and the perfect effect
        /// grows from it.
        /// </summary>
        private Vector2 _defaultSize;
        private RectTransform _rectTransform;
        /// <summary>
        /// Each of these two fields holds whichever tween is current, so Stop and Destroy can kill
        /// it; each new effect overwrites the reference.
        /// </summary>
        private Tweener _shrinkTween;
        private Tweener _expandTween;
        private RhythmButton _rhythmButton;

        public void Initial(RhythmButton rhythmButton)
        {
            _rhythmButton = rhythmButton;
            _image.material = null;
            _failedGlowImage.SetAlpha(0);
            _successGlowImage.SetAlpha(0);
            _defaultColor = _image.color;
            _rectTransform = _image.GetComponent<RectTransform>();
            _defaultSize = _rectTransform.sizeDelta;
            
            // Both tween fields get a value at once, so Stop or Destroy can call Kill on them even
            // before Start has run.
            _shrinkTween = HamsterdamExtensions.CreateDummyTween();
            _expandTween = HamsterdamExtensions.CreateDummyTween();
            // The root starts at a tenth of full size, and the fade-in tweens from this scale up
            // to one.
            _rootRect.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        }

        public void Destroy()
        {
            _shrinkTween.Kill(false);
            _expandTween.Kill(false);
        }

        public void Stop()
        {
            _shrinkTween.Kill(false);
            _expandTween.Kill(false);
        }

        public void Start()
        {
            PlayFadeInEffect(()=>
            {
                PlayMainEffect();
            });
        }

        private void PlayFadeInEffect(System.Action completeCallback)
        {
            var startScale = _rootRect.localScale;
            Vector3 goalScale = Vector3.one;
            // The tween reads the live scale, so it starts from wherever the root currently is;
            // InOutBack easing briefly overshoots past both ends of the range.
            _expandTween = DOTween.To(() => _rootRect.localScale, 
                        (Vector3 newScale) => _rootRect.localScale = newScale
                        , goalScale, _fadeInDuration)
                .SetEase(Ease.InOutBack)
                .OnComplete(()=>
                {
                    // The exact goal is set before handing over to the next phase.
                    _rootRect.localScale = goalScale;
                    completeCallback();
                });
        }
        
        private void PlayMainEffect()
        {
            // Restores the image size, which the perfect effect may have enlarged.
            _image.rectTransform.sizeDelta = _defaultSize;
            Vector2 shrinkSize = _defaultSize - _rhythmButton.ButtonSize;

            float preFailDuration = _rhythmButton.PreFailDuration;
            float preClickableDuration = _rhythmButton.PreClickableDuration;
            
            // This tween animates no property and serves only as a timer of preClickableDuration;
            // its OnComplete starts a second timer of preFailDuration.
            _shrinkTween = DOTween.To(() => 0f, x => x = 0f, 0f, preClickableDuration)
                .OnUpdate(()=>
                {
                    var f = (preClickableDuration - _shrinkTween.Elapsed()) / preClickableDuration;
                })
                .OnComplete(()=>
                {
                    // Reassigning _shrinkTween here lets Stop kill the second phase as well as the
                    // first.
                    _shrinkTween = DOTween.To(() => 0f, x => x = 0f, 0f, preFailDuration)
                        .OnUpdate(()=>
                        {
                            var f = (preFailDuration - _shrinkTween.Elapsed()) / preFailDuration;
                        })
                        .OnComplete(()=>
                        {
                        });
                });
        }

        public void PlayFailEffect()
        {
            // The circle is hidden at once, so only the failed glow and the shrinking root remain
            // visible.
            _image.color = Color.clear;
            
            _failedGlowImage.SetAlpha(1);

            var value = 0f;
            Vector3 goalScale = new Vector3(0.1f, 0.1f, 1f);
            // value runs from 0 to 1 with InOutBack easing and drives the scale; at value 0.5 the
            // scale is (0.55, 0.55, 1), and the overshoot can push it slightly past 0.1 or 1.
            _shrinkTween = DOTween.To(() => value, 
                        x => value = x
                        , 1f, _successfulDuration)
                .SetEase(Ease.InOutBack)
                .OnUpdate(()=>
                {
                    // Glow alpha follows elapsed time linearly rather than the eased value, rising
                    // from 0 to 1 over _successfulDuration.
                    var f = _shrinkTween.Elapsed() / _successfulDuration;
                    _failedGlowImage.SetAlpha(f);
                    var scale = Vector3.one + (goalScale - Vector3.one) * value;
                    _rootRect.localScale = scale;
                })
                .OnComplete(()=>
                {
                    _failedGlowImage.SetAlpha(0);
                });
        }

        
        public void PlayGreatSuccessfulEffect()
        {
            // Kills the fade-in or the main-phase timers so they do not keep running alongside
            // this shrink.
            Stop();
            
            var value = 0f;
            Vector3 goalScale = new Vector3(0.1f, 0.1f, 1f); 
            _shrinkTween = DOTween.To(() => value, 
                    x => value = x
                    , 1f, _successfulDuration)
                .SetEase(Ease.InOutBack)
                .OnUpdate(()=>
                {
                    var f = _shrinkTween.Elapsed() / _successfulDuration;
                    _successGlowImage.SetAlpha(f);
                    var scale = Vector3.one + (goalScale - Vector3.one) * value;
                    _rootRect.localScale = scale;
                })
                .OnComplete(()=>
                {
                    _successGlowImage.SetAlpha(0f);
                });
        }

        public void PlayPerfectSuccessfulEffect()
        {
            Stop();
            
            _timingLockImage.gameObject.SetActive(false);

            var value = 0f;

            Vector3 goalScale = new Vector3(0.1f, 0.1f, 1f);
            // This is the same eased shrink toward 0.1 as in the great effect, with the success
            // glow fading in by elapsed time.
            _shrinkTween = DOTween.To(() => value, 
                x => value = x
                , 1f, _successfulDuration)
                .SetEase(Ease.InOutBack)
                .OnUpdate(()=>
                {
                    var f = _shrinkTween.Elapsed() / _successfulDuration;
                    _successGlowImage.SetAlpha(f);
                    var scale = Vector3.one + (goalScale - Vector3.one) * value;
                    _rootRect.localScale = scale;
                });


            // This growth is added on top of the default size: a default of (100, 100) gives (550,
            // 550), so the image ends at (650, 650).
            Vector2 expandSize = _defaultSize * 5.5f;

            _expandTween = DOTween.To(() => 0f, 
                    x => x = 0f
                    , 0f, _successfulDuration)
                .OnUpdate(()=>
                {
                    // Progress is read from the shrink tween, which started at the same moment
                    // with the same duration; at f = 0.5, a (100, 100) image measures (375, 375).
                    var f = _shrinkTween.Elapsed() / _successfulDuration;
                    var scale = _defaultSize + expandSize * f;
                    _rectTransform.sizeDelta = scale;
                })
                .OnComplete(() =>
                {
                    // Once the growth ends, the circle and the success glow are hidden.
                    _image.color = Color.clear;
                    _successGlowImage.SetAlpha(0f);
                });
        }
    }
}
