/*
 * Animates materials on the renderers of selected costume parts by moving one progress value and
 * pushing it into one CustomMaterialStructure per renderer. Initial must run first; it builds
 * those structures and rebuilds them whenever the costume switches. Each Play method kills the
 * running tween, enables the structures and tweens _progressValue with DOTween, calling
 * UpdateValues on every step, and ResetMaterial restores the materials and disables the structures
 * again. The class is not a MonoBehaviour, so Awake, Start, Update, LateUpdate and OnDestroy run
 * only when its owner calls them.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Ellerel.Animation.CustomStructure;
using System;

[System.Serializable]
public class MaterialEffect
{
    [Tooltip("If your are not controlling the default material, you can assign your own one")]
    [SerializeField]
    private Material _customMaterialSource;

    /// <summary>
    /// The inspector slider covers 0 to 1, while SetProgressValue accepts values up to 2.
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField]
    private float _progressValue;

    [BitMask(typeof(eBitCostumePart))]
    [SerializeField]
    private eBitCostumePart _bitCostumePartsMask;

    private Renderer[] _meshRenderers;

    private IList<CustomMaterialStructure> _cmsList;

    [SerializeField]
    private CustomMaterialValueScrtucure[] _goalValues;
    [SerializeField]
    private float _playDuration = 0.5f;
    [SerializeField]
    private float _backwardDuration = 0.05f;
    [SerializeField]
    private bool _backwardAfterFinish;

    [SerializeField]
    internal bool _updateInEditor;
    private bool _prevUpdateInEditor;

    private readonly string[] IGNORE_COLOR = new string[] { "_SelfFogColor" };
    private readonly string[] IGNORE_FLOAT = new string[] { "_SelfFogStrength" };

    private CostumeCtrl _costumeCtrl;

    private DG.Tweening.Tween _usingTween;

    internal float ProgressValue => _progressValue;

    internal CustomMaterialValueScrtucure[] GoalValues => _goalValues;

    #region MonoBehaviour
    public virtual void Awake()
    {
    }
    /// <summary>
    /// Must be called before any member that walks _cmsList, which stays null until
    /// InitialMeshAndMaterial runs.
    /// </summary>
    public virtual void Initial(CostumeCtrl costumeCtrl)
    {
        _costumeCtrl = costumeCtrl;
        InitialMeshAndMaterial();
        _costumeCtrl.SwitchCostumeEvent += InitialMeshAndMaterial;
    }
    private void InitialMeshAndMaterial()
    {
        // Rebuilds the list from scratch for the current costume, one structure for each renderer
        // GetMeshes returns for the mask, each given this effect and the optional custom material
        // source.
        _meshRenderers = _costumeCtrl.GetCurrentCostume().GetMeshes(_bitCostumePartsMask);
        _cmsList = new List<CustomMaterialStructure>();

        int meshCount = _meshRenderers.Length;
        for (int i = 0; i < meshCount; i++)
        {
            Renderer mesh = _meshRenderers[i];
            CustomMaterialStructure cms = new CustomMaterialStructure(this, mesh, _customMaterialSource);
            _cmsList.Add(cms);
        }
    }
    public virtual void Start()
    {
        // In play mode the preview flag is forced off, so the editor-only path in Update never
        // runs at runtime.
        if (Application.isPlaying)
        {
            _updateInEditor = false;
        }
        if (_updateInEditor)
        {
            TryAddCustomMaterial();
        }
    }
    public virtual void Update()
    {
        if (Application.isPlaying)
        {
            return;
        }

        // Comparing with last frame's flag removes the preview material once, on the frame the
        // flag is switched off.
        if (_updateInEditor == false && _prevUpdateInEditor == true)
        {
            TryRemoveCustomMaterial();
        }

        if (_updateInEditor)
        {
            TryAddCustomMaterial();
            UpdateValues();
        }

        _prevUpdateInEditor = _updateInEditor;
    }

    public virtual void OnDestroy()
    {
        _costumeCtrl.SwitchCostumeEvent -= InitialMeshAndMaterial;

        // In edit mode the method returns after unsubscribing and leaves the structures in place;
        // only in play mode is each one destroyed and the list emptied.
        if (Application.isPlaying == false)
        {
            return;
        }

        int materialNumber = _cmsList.Count;
        for (int i = 0; i < materialNumber; i++)
        {
            var cms = _cmsList[i];
            cms.Destroy();
        }
        _cmsList.Clear();
    }
    #endregion

    public virtual void PlaySimpleForward(float duration = float.MinValue)
    {
        // Always restarts from 0 and rises to 1 over the given duration, or over _playDuration
        // (0.5 by default) when float.MinValue is passed; SetUpdate(true) makes the tween ignore
        // Time.timeScale.
        KillTween();
        TryAddCustomMaterial();
        if (duration == float.MinValue)
        {
            duration = _playDuration;
        }

        _progressValue = 0f;
        _usingTween = DOTween.To(() => _progressValue, x =>
        {
            _progressValue = x;
            this.UpdateValues();
        }, 1f, duration).SetAutoKill(true).SetUpdate(true);
        // With _backwardAfterFinish set, a finished forward run chains straight into a backward
        // run of default length.
        _usingTween.OnComplete(() =>
        {
            if (_backwardAfterFinish)
            {
                PlaySimpleBackwards(float.MinValue);
            }
        });
    }

    public virtual void PlaySimpleBackwards(float duration = float.MinValue, System.Action completeCallback = null)
    {
        KillTween();
        TryAddCustomMaterial();
        if (duration == float.MinValue)
        {
            duration = _backwardDuration;
        }

        // Starts from the current progress, not from 1, so a reverse partway through a forward run
        // continues smoothly. completeCallback fires only when this tween completes, not when a
        // later play kills it.
        _usingTween = DOTween.To(() => _progressValue, x =>
        {
            _progressValue = x;
            this.UpdateValues();
        }, 0f, duration).SetAutoKill(true).SetUpdate(true);
        _usingTween.OnComplete(() =>
        {
            completeCallback?.Invoke();
        });
    }

    public virtual void PlayTo(float toValue, float duration = float.MinValue)
    {
        KillTween();
        TryAddCustomMaterial();
        if (duration == float.MinValue)
        {
            duration = _playDuration;
        }

        _usingTween = DOTween.To(() => _progressValue, x =>
        {
            _progressValue = x;
            this.UpdateValues();
        }, toValue, duration).SetAutoKill(true).SetUpdate(true);
    }

    public virtual void PlayYoyo(float toValue, int reapeatTimes = -1, float duration = float.MinValue)
    {
        KillTween();
        TryAddCustomMaterial();
        if (duration == float.MinValue)
        {
            duration = _playDuration;
        }

        // DOTween treats -1 loops as endless; with Yoyo each loop reverses direction, so 2 loops
        // go from the current value to toValue and back.
        _usingTween = DOTween.To(() => _progressValue, x =>
        {
            _progressValue = x;
            this.UpdateValues();
        }, toValue, duration).SetLoops(reapeatTimes, LoopType.Yoyo).SetAutoKill(true).SetUpdate(true);
    }

    public virtual void SetProgressValue(float value)
    {
        TryAddCustomMaterial();
        // Sets the value at once without killing a running tween, so a tween still in progress
        // overwrites it on its next step.
        _progressValue = Mathf.Clamp(value, 0f, 2f);
        UpdateValues();
    }

    public virtual void ResetMaterial()
    {
        KillTween();
        // Each structure restores its material values except the fog properties in IGNORE_FLOAT
        // and IGNORE_COLOR, and only then are the tween materials removed and the structures
        // disabled.
        int materialNumber = _cmsList.Count;
        for (int i = 0; i < materialNumber; i++)
        {
            var cms = _cmsList[i];
            cms.ResetMaterial(IGNORE_FLOAT, IGNORE_COLOR);
        }

        TryRemoveCustomMaterial();
    }

    protected virtual void TryAddCustomMaterial()
    {
        var materialNumber = _cmsList.Count;
        for (int i = 0; i < materialNumber; i++)
        {
            var cms = _cmsList[i];
            cms.Enable = true;
            cms.TryAddTweenMaterial();
        }
    }

    protected virtual void TryRemoveCustomMaterial()
    {
        var materialNumber = _cmsList.Count;
        for (int i = 0; i < materialNumber; i++)
        {
            var cms = _cmsList[i];
            cms.Enable = false;
            cms.TryRemoveTweenMaterial();
        }
    }

    protected virtual void KillTween()
    {
        if (_usingTween != null)
        {
            _usingTween.Kill();
            _usingTween = null;
        }
    }
    
    internal virtual void UpdateValues()
    {
        UpdateOverrideValues();
    }
    
    private void UpdateOverrideValues()
    {
        int materialNumber = _cmsList.Count;
        for (int i = 0; i < materialNumber; i++)
        {
            var cms = _cmsList[i];
            cms.UpdateOverrideValues();
        }
    }

    public void LateUpdate()
    {
        int materialNumber = _cmsList.Count;
        for (int i = 0; i < materialNumber; i++)
        {
            var cms = _cmsList[i];
            if (_updateInEditor == true && Application.isPlaying == false)
            {
                cms.LateUpdate();
            }
            if (cms.Enable == true)
            {
                cms.LateUpdate();
            }
        }
    }

    #region Debug
    public void Debug_PrintTweenMaterial()
    {
        int materialNumber = _cmsList.Count;
        for (int i = 0; i < materialNumber; i++)
        {
            var cms = _cmsList[i];
            if (cms.Enable)
                Debug.Log(cms);
        }
    }
    #endregion
}
