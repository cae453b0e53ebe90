using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ellerel.Animation.CustomStructure
{
    /// <summary>
    /// What one MaterialEffect does to one renderer. The driven ("tween") material is either a copy
    /// of the effect's own material source, layered on top of the renderer's materials while the
    /// effect plays, or, without a source, the renderer's own material. Each goal value of the
    /// effect moves from the material's original value towards its goal by the effect's progress
    /// (0 = original, 1 = goal, above 1 overshoots).
    /// </summary>
    public class CustomMaterialStructure
    {
        private readonly MaterialEffect _owner;
        private readonly Renderer _renderer;
        private readonly Material _customMaterialSource;

        private Material _tweenMaterial;
        private bool _layered;

        private readonly Dictionary<string, float> _originalFloats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _originalColors = new Dictionary<string, Color>();

        /// <summary>
        /// While true the owner drives this structure every LateUpdate.
        /// </summary>
        public bool Enable { get; set; }

        public CustomMaterialStructure(MaterialEffect owner, Renderer renderer, Material customMaterialSource)
        {
            _owner = owner;
            _renderer = renderer;
            _customMaterialSource = customMaterialSource;
        }

        /// <summary>
        /// Makes sure the driven material exists and, for a layered one, sits on the renderer.
        /// Original values are read the first time the material is taken.
        /// </summary>
        public void TryAddTweenMaterial()
        {
            if (_renderer == null)
            {
                return;
            }
            if (_tweenMaterial == null)
            {
                if (_customMaterialSource != null)
                {
                    _tweenMaterial = new Material(_customMaterialSource);
                }
                else
                {
                    _tweenMaterial = _renderer.material;
                }
                RecordOriginalValues();
            }
            if (_customMaterialSource != null && !_layered)
            {
                Material[] current = _renderer.sharedMaterials;
                Material[] layered = new Material[current.Length + 1];
                Array.Copy(current, layered, current.Length);
                layered[current.Length] = _tweenMaterial;
                _renderer.sharedMaterials = layered;
                _layered = true;
            }
        }

        /// <summary>
        /// Takes a layered material off the renderer again; the renderer's own material stays.
        /// </summary>
        public void TryRemoveTweenMaterial()
        {
            if (!_layered || _renderer == null)
            {
                _layered = false;
                return;
            }
            List<Material> kept = new List<Material>(_renderer.sharedMaterials);
            kept.Remove(_tweenMaterial);
            _renderer.sharedMaterials = kept.ToArray();
            _layered = false;
        }

        private void RecordOriginalValues()
        {
            _originalFloats.Clear();
            _originalColors.Clear();
            foreach (CustomMaterialValueScrtucure goal in _owner.GoalValues)
            {
                if (goal == null || !_tweenMaterial.HasProperty(goal.Name))
                {
                    continue;
                }
                if (goal.ValueType == eValueType.FLOAT)
                {
                    _originalFloats[goal.Name] = _tweenMaterial.GetFloat(goal.Name);
                }
                else
                {
                    _originalColors[goal.Name] = _tweenMaterial.GetColor(goal.Name);
                }
            }
        }

        /// <summary>
        /// Writes every goal value at the owner's current progress.
        /// </summary>
        public void UpdateOverrideValues()
        {
            if (_tweenMaterial == null)
            {
                return;
            }
            float progress = _owner.ProgressValue;
            foreach (CustomMaterialValueScrtucure goal in _owner.GoalValues)
            {
                if (goal == null)
                {
                    continue;
                }
                float fromFloat;
                Color fromColor;
                if (goal.ValueType == eValueType.FLOAT && _originalFloats.TryGetValue(goal.Name, out fromFloat))
                {
                    _tweenMaterial.SetFloat(goal.Name, Mathf.LerpUnclamped(fromFloat, goal.FloatValue, progress));
                }
                else if (goal.ValueType == eValueType.COLOR && _originalColors.TryGetValue(goal.Name, out fromColor))
                {
                    _tweenMaterial.SetColor(goal.Name, Color.LerpUnclamped(fromColor, goal.ColorValue, progress));
                }
            }
        }

        /// <summary>
        /// Re-applies the values after anything else (e.g. animation) wrote the material this frame.
        /// </summary>
        public void LateUpdate()
        {
            UpdateOverrideValues();
        }

        /// <summary>
        /// Puts the original values back, except the named properties, which keep their current
        /// value.
        /// </summary>
        public void ResetMaterial(string[] ignoreFloat, string[] ignoreColor)
        {
            if (_tweenMaterial == null)
            {
                return;
            }
            foreach (KeyValuePair<string, float> pair in _originalFloats)
            {
                if (Array.IndexOf(ignoreFloat, pair.Key) < 0)
                {
                    _tweenMaterial.SetFloat(pair.Key, pair.Value);
                }
            }
            foreach (KeyValuePair<string, Color> pair in _originalColors)
            {
                if (Array.IndexOf(ignoreColor, pair.Key) < 0)
                {
                    _tweenMaterial.SetColor(pair.Key, pair.Value);
                }
            }
        }

        public void Destroy()
        {
            TryRemoveTweenMaterial();
            if (_customMaterialSource != null && _tweenMaterial != null)
            {
                UnityEngine.Object.Destroy(_tweenMaterial);
            }
            _tweenMaterial = null;
            Enable = false;
        }

        public override string ToString()
        {
            string rendererName = _renderer != null ? _renderer.name : "(no renderer)";
            string materialName = _tweenMaterial != null ? _tweenMaterial.name : "(none)";
            return "CustomMaterialStructure " + rendererName + " / " + materialName + " progress " + _owner.ProgressValue;
        }
    }
}
