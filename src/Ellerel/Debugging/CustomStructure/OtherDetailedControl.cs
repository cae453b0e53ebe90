using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ellerel.Debugging.CustomStructure {
    /// <summary>
    /// The "other" part of the debug detail panel: a button that steps the scene's ambient light
    /// through a list of colours (the first press goes to the first colour). Serializable so its
    /// button is assigned on the owning panel, which drives Initial and Destroy.
    /// </summary>
    [Serializable]
    internal class OtherDetailedControl {
        [SerializeField]
        private Button _nextAmbientColorButton;
        [SerializeField]
        private Color[] _ambientColors = new Color[] { Color.white, Color.gray, Color.black };

        private int _currentColorIndex = -1;

        internal void Initial() {
            if (_nextAmbientColorButton == null) { return; }
            _nextAmbientColorButton.onClick.AddListener(() => {
                NextAmbientColor();
            });
        }

        internal void Destroy() {
            if (_nextAmbientColorButton == null) { return; }
            _nextAmbientColorButton.onClick.RemoveAllListeners();
        }

        private void NextAmbientColor() {
            if (_ambientColors == null || _ambientColors.Length == 0) { return; }

            _currentColorIndex = (_currentColorIndex + 1) % _ambientColors.Length;
            RenderSettings.ambientLight = _ambientColors[_currentColorIndex];
        }
    }
}
