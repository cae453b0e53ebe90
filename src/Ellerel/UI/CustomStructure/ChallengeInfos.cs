/*
 * Shows up to a fixed set of challenge rows under one root and slides them away. Initial must run
 * first. It saves the root's anchored position for Reset and sets up a placeholder tween, so Kill
 * works before any fade has run. FadeOut moves the root by (430, 80) over 0.2 seconds and lowers
 * every row's alpha with the tween's progress. When the fade ends, Deactive hides the root, and
 * Reset later restores both position and alpha.
 */
using DG.Tweening;
using Ellerel;
using System;
using UnityEngine;

namespace Ellerel.UI.CustomStructure
{
    [Serializable]
    public class ChallengeInfos
    {
        [SerializeField]
        private RectTransform _root;

        [SerializeField]
        private ChallengeInfo[] _infos;

        private Vector3 _origin;

        private Tweener _tween;

        public void Initial()
        {
            _tween = EllerelExtensions.CreateDummyTween();

            _origin = _root.anchoredPosition;
        }

        public void Activate()
        {
            _root.gameObject.SetActive(true);
        }

        public void Deactive()
        {
            _tween.Kill();

            _root.gameObject.SetActive(false);
        }

        public void SetMessage(int index, string message, bool checkMark)
        {
            // Out-of-range indexes land on the nearest row. With three rows, index 5 writes row 2
            // and -1 writes row 0.
            index = Mathf.Clamp(index, 0, _infos.Length - 1);

            _infos[index].SetMessage(message);

            _infos[index].SetCompleteMark(checkMark);
        }

        public void Reset()
        {
            _root.anchoredPosition = _origin;

            foreach (var i in _infos)
            {
                i.ResetAlpha();
            }
        }

        public void FadeOut()
        {
            Vector2 targetPosition = _root.anchoredPosition + new Vector2(430f, 80f);

            // Stops a fade that is still running, so two tweens never drive the root position at
            // once.
            _tween.Kill();
            _tween = DOTween.To(
                () => _root.anchoredPosition,
                (value) => _root.anchoredPosition = value,
                targetPosition,
                0.2f
            ).OnUpdate( () => 
            {
                // Alpha falls straight from 1 to 0 with elapsed time. At 0.1 s of the 0.2 s tween
                // it is 0.5.
                var alphaValue = Mathf.Lerp(1f, 0f, _tween.ElapsedPercentage());
                foreach (var info in _infos)
                {
                    info.SetAlpha(alphaValue);
                }
            }
            ).OnComplete( () => 
                {
                    this.Deactive();
                }
            );
        }
    }
}
