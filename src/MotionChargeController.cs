/*
 * Turns motion-charge start and end signals from GamepadController into a progress value from 0 to
 * 1. After a start, Update adds UPDATE_CHARGING_INCREASE each frame, and an end or charge-attack
 * event drops progress back to 0. Each change is clamped and then sent to
 * MotionChargingProgressEvent. Nothing is stored or sent unless EnableDetecting has been called.
 * The singleton is found in the scene, created on a GlobalManager object, or registered in Awake.
 */
using System;
using UnityEngine;

/// <summary>
/// 計算體感蓄力動作，QTE 蓄力攻擊
/// </summary>
public class MotionChargeController : MonoBehaviour
{
    private static readonly float UPDATE_CHARGING_INCREASE = 0.06f;
    private static readonly float CHARGING_INCREASE = 0.15f;

    private static MotionChargeController ms_Instance;

    public Action<float> MotionChargingProgressEvent;

    private bool _isCharging;
    private float _chargingProgress;
    private bool _detecting;

    /// <summary>
    /// Initial can run from Awake and again from Get after AddComponent. This flag keeps the three
    /// GamepadController subscriptions from being added twice.
    /// </summary>
    private bool _initialized;
    /// <summary>
    /// Get Singelton Instance
    /// </summary>
    /// <returns></returns>
    public static MotionChargeController Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<MotionChargeController>();
            if (ms_Instance == null)
            {
                var go = GameObject.Find("GlobalManager");
                if (go == null)
                {
                    go = new GameObject("GlobalManager");
                }
                ms_Instance = go.AddComponent<MotionChargeController>();
                ms_Instance.Initial();
            }
        }
        return ms_Instance;
    }
    private void Awake()
    {
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
        else if (ms_Instance != this)
        {
            Destroy(this);
            return;
        }

        Initial();
    }

    private void OnDestroy()
    {
        GamepadController.OnMotionChargingStartEvent -= OnMotionChargingStartHandler;
        GamepadController.OnMotionChargingEndEvent   -= OnMotionChargingEndHandler;
        GamepadController.MotionTriggerChargeAttackEvent -= OnMotionChargingEndHandler;
    }

    private void Initial()
    {
        if (_initialized)
        {
            return;
        }
        _initialized = true;

        GamepadController.OnMotionChargingStartEvent += OnMotionChargingStartHandler;
        GamepadController.OnMotionChargingEndEvent += OnMotionChargingEndHandler;
        GamepadController.MotionTriggerChargeAttackEvent += OnMotionChargingEndHandler;
    }

    /// <summary>
    /// 開啟體感蓄力的偵測
    /// </summary>
    public void EnableDetecting()
    {
        _detecting = true;
    }

    /// <summary>
    /// 關閉體感蓄力的偵測
    /// </summary>
    public void DisableDetecting()
    {
        _detecting = false;
    }

    public bool Detecting
    {
        get
        {
            return _detecting;
        }
    }

    private void OnMotionChargingStartHandler()
    {
        _isCharging = true;
    }

    private void OnMotionChargingEndHandler()
    {
        _isCharging = false;
        SetChargingProgress(0);
    }

    private void ChargingHandler()
    {
        if (!_isCharging)
        {
            return;
        }
        // Adds CHARGING_INCREASE (0.15) per call while charging, so seven calls take progress from
        // 0 to 1 (0.15 × 7 = 1.05, clamped to 1).
        SetChargingProgress(_chargingProgress + CHARGING_INCREASE);
    }

    private void Update()
    {
        if (_isCharging)
        {
            // At 0.06 per frame, progress reaches 0.96 after 16 frames, and the 17th frame gives
            // 1.02, which is clamped to 1.
            SetChargingProgress(_chargingProgress + UPDATE_CHARGING_INCREASE);
        }
    }

    private void SetChargingProgress(float progress)
    {
        // With detection off the call returns before storing anything. Even the reset to 0 from an
        // end event is skipped, so the old progress stays until detection is turned back on.
        if (!_detecting)
        {
            return;
        }
        _chargingProgress = Mathf.Clamp01(progress);
        MotionChargingProgressEvent.TryInvoke(_chargingProgress);
    }
}
