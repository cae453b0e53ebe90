using System;
using Ellerel.Manager.CustomStructure;
using UnityEngine;

/// <summary>
/// Runs alongside a runner stage: between Activate and Deactivate it keeps the stage's result
/// record (the seeds the counter gains and loses are recorded here by UICollectedSeed; passed
/// seeds, crashes, destroyed things and seconds by the scripts that see them), and it passes on the request to
/// restart the stage's countdown when the player crosses the start line.
/// </summary>
public class RunnerExtendManager : MonoBehaviour
{
    private static RunnerExtendManager ms_Instance;

    /// <summary>
    /// Raised by RestartCountDownTimer; the second boss's first phase restarts its countdown on it.
    /// </summary>
    public event Action RunnerBossPhase1_RestartCountDownTimerEvent;

    private RunnerResultRecord _resultRecord = new RunnerResultRecord();
    private bool _isActive;

    public static RunnerExtendManager Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<RunnerExtendManager>();
        }
        if (ms_Instance == null)
        {
            ms_Instance = new GameObject("RunnerExtendManager").AddComponent<RunnerExtendManager>();
        }
        return ms_Instance;
    }

    public RunnerResultRecord ResultRecord
    {
        get { return _resultRecord; }
    }

    public bool IsActive
    {
        get { return _isActive; }
    }

    private void Awake()
    {
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    /// <summary>
    /// A runner stage starts: its record starts empty.
    /// </summary>
    public void Activate()
    {
        _resultRecord = new RunnerResultRecord();
        _isActive = true;
    }

    /// <summary>
    /// The stage is over; its record stays readable for the result panel.
    /// </summary>
    public void Deactivate()
    {
        _isActive = false;
    }

    public void RestartCountDownTimer()
    {
        if (RunnerBossPhase1_RestartCountDownTimerEvent != null)
        {
            RunnerBossPhase1_RestartCountDownTimerEvent();
        }
    }

    /// <summary>
    /// Seeds the player picked up during the stage.
    /// </summary>
    public void RecordSeedsCollected(int amount)
    {
        if (!_isActive || amount <= 0)
        {
            return;
        }
        _resultRecord.SeedsCollected += amount;
    }

    /// <summary>
    /// Seeds the player lost during the stage (hits, crashes, sewage).
    /// </summary>
    public void RecordSeedsLost(int amount)
    {
        if (!_isActive || amount <= 0)
        {
            return;
        }
        _resultRecord.SeedLost += amount;
    }
}
