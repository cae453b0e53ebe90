/*
 * Plays a "blinded" screen effect built from a root object, a flash image and a main image.
 * Initial records the main image's alpha and hides the root, so it must run before Activate.
 * Activate shows the root at a random position, restores the main alpha, and tweens the flash
 * image to opaque and then back to transparent with DOTween. Deactivate fades the main image out
 * and hides the root only when that fade completes.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ellerel.UI.CustomStructure
{
    [Serializable]
    public class BlindedUIStatusEffect
    {
        [SerializeField]
        private GameObject _root = null;
        [SerializeField]
        private Image _flashImage = null;
        [SerializeField]
        private Image _mainImage = null;
        [ Tooltip("This is a lazy way to do the random position, x: x ~ w, y: y ~ h")]
        [SerializeField]
        private Rect _randomRange = new Rect();
        [SerializeField]
        private float _flashImageFadeInDuration = 0.0f;
        [SerializeField]
        private float _flashImageFadeOutDuration = 0.0f;
        [SerializeField]
        private float _mainImageFadeOutDuration = 0.0f;

        /// <summary>
        /// This is for resume alpha after fade out
        /// </summary>
        private float _originalAlpha;

        public void Initial()
        {
            // Captures the authored alpha before any fade has changed it.
            _originalAlpha = _mainImage.color.a;
            _root.SetActive(false);
        }
        /// <summary>
        /// Play flash UI (image) to fade out
        /// </summary>
        public void Activate()
        {
            _root.SetActive(true);
            float randomX = UnityEngine.Random.Range(_randomRange.x, _randomRange.width);
            float randomY = UnityEngine.Random.Range(_randomRange.y, _randomRange.height);
            // The root must carry a RectTransform; the as-cast gives null otherwise.
            RectTransform rt = _root.transform as RectTransform;
            rt.anchoredPosition = new Vector2(randomX, randomY);

            // Deactivate leaves the main image at alpha 0, so it is restored on every activation.
            _mainImage.SetAlpha(_originalAlpha);
            // The fade-out is started in OnComplete, so it begins only after the fade-in has
            // finished.
            DOTween.
                ToAlpha(() => { return _flashImage.color; },
                            value => { _flashImage.color = value; },
                            1.0f, _flashImageFadeInDuration)
                .OnComplete(() => { DOTween.ToAlpha(() => { return _flashImage.color; },
                            value => { _flashImage.color = value; },
                            0.0f, _flashImageFadeOutDuration); });
        }
        public void Deactivate()
        {
            // fade out scenario UI
            DOTween.
                ToAlpha(() => { return _mainImage.color; },
                            value => { _mainImage.color = value; },
                            0.0f, _mainImageFadeOutDuration).OnComplete(() => {
                                // The root stays active until the fade ends, so the fade-out stays
                                // visible.
                                _root.SetActive(false);
                            }) ;
        }
    }

}
