/*
 * Pairs a regular and a danger GameObject that mark one arena square and switches which of them is
 * visible. Instances are serialized in the plane array of BossFightObjects.
 */
using System;
using UnityEngine;

namespace Ellerel.Utility.CustomStructure
{
    [Serializable]
    public class HintPlane
    {
        [SerializeField]
        private GameObject _regularPlane;
        [SerializeField]
        private GameObject _dangerPlane;

        private bool _initialized = false;

        #region get-set
        public GameObject DangerPlane
        {
            get { return _dangerPlane; }
        }

        public GameObject RegularPlane
        {
            get { return _regularPlane; }
        }
        #endregion

        /// <summary>
        /// Runs once and hides both planes, so the square starts with no hint shown.
        /// </summary>
        public void Initial()
        {
            if(_initialized)
                return;

            _initialized = true;
            DeactivateAllEffectPlane();
        }

        /// <summary>
        /// ShowRegularEffectPlane calls this first, so the danger plane is always hidden while the
        /// regular one is shown.
        /// </summary>
        public void DeactivateAllEffectPlane()
        {
            Timer.Unregister(DoDangerEffect);
            _dangerPlane.SetActive(false);
            _regularPlane.SetActive(false);
        }

        public void ShowRegularEffectPlane()
        {
            DeactivateAllEffectPlane();
            _regularPlane.SetActive(true);
        }

        public void ShowDangerEffectPlane()
        {
        }

        public void ShowVeryDangerEffectPlane()
        {
        }

        /// <summary>
        /// Flips the danger plane between shown and hidden on each call, so repeated calls make it
        /// blink.
        /// </summary>
        private void DoDangerEffect()
        {
            if (_dangerPlane.activeSelf)
            {
                HideDangerPlane();
            }
            else
            {
                ShowDangerPlane();
            }
        }

        private void ShowDangerPlane() { _dangerPlane.SetActive(true);  }
        private void HideDangerPlane() { _dangerPlane.SetActive(false); }

        /// <summary>
        /// The side is judged by the regular plane's local x: negative is left, exactly zero is
        /// center, positive is right.
        /// </summary>
        private bool IsLeftPlane() { return _regularPlane.transform.localPosition.x < 0; }
        private bool IsCenterPlane() { return _regularPlane.transform.localPosition.x == 0; }
        private bool IsRightPlane() { return _regularPlane.transform.localPosition.x > 0; }
    }
}
