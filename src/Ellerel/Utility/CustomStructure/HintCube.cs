/*
 * Serializable helper that blinks a single danger object. The danger modes register a repeating
 * timer callback that toggles the object's active state, every 0.2 s for danger and every 0.05 s
 * for very danger. The regular mode and deactivation unregister that callback and hide the object.
 * Initial runs the deactivation once.
 */
using System;
using UnityEngine;

namespace Ellerel.Utility.CustomStructure
{
    [Serializable]
    public class HintCube
    {
        [SerializeField] private GameObject _dangerCube;
        /// <summary>
        /// Guards Initial, so later calls leave a running blink untouched.
        /// </summary>
        private bool _initialized = false;

        public GameObject DangerPlane => _dangerCube;

        public void Initial()
        {
            if (_initialized)
                return;

            _initialized = true;
            DeactivateAllEffectCube();
        }

        public void DeactivateAllEffectCube()
        {
            // The toggle callback is unregistered before the object is hidden, otherwise the next
            // tick would make it visible again.
            Timer.Unregister(DoDangerEffect);
            _dangerCube.SetActive(false);
        }

        public void ShowRegularEffectCube()
        {
            DeactivateAllEffectCube();
        }

        public void ShowDangerEffectCube()
        {
            DeactivateAllEffectCube();
            ShowDangerCube();
            Timer.Unregister(DoDangerEffect);
            // The object is shown first, so the first tick after 0.2 s hides it.
            Timer.Register(0.2f, DoDangerEffect, -1, true);
        }

        public void ShowVeryDangerEffectCube()
        {
            DeactivateAllEffectCube();
            ShowDangerCube();
            Timer.Unregister(DoDangerEffect);
            // Same blink as the danger mode, but at one quarter of the interval.
            Timer.Register(0.05f, DoDangerEffect, -1, true);
        }

        private void DoDangerEffect()
        {
            if (_dangerCube.activeSelf)
                HideDangerCube();
            else
                ShowDangerCube();
        }

        private void ShowDangerCube()
        {
            _dangerCube.SetActive(true);
        }

        private void HideDangerCube()
        {
            _dangerCube.SetActive(false);
        }
    }
}
