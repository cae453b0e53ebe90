/*
 * Runs callback timers from one scene component and combines several time-scale factors into
 * Unity's global Time.timeScale. Static Register calls add TimerSubscriber entries to the live
 * instance's list. Each Update advances their time, queues the callbacks whose period has elapsed,
 * removes finished subscribers, and only then invokes the queued callbacks. Subscribers are keyed
 * either by an object ID or, when the ID is null, by their callback delegate. Each Set*TimeScale
 * call stores one factor and recomputes Time.timeScale, and a separate start/stop stopwatch reads
 * Time.time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; while it is null, the registration and query methods
	/// return early, false or -1.
	/// </summary>
	private static Timer Instance;
	/// <summary>
	/// The time-scale factors are static, so they outlive any one Timer component; UpdateTimeScale
	/// multiplies them together.
	/// </summary>
	private static float ms_TimeScale = 1f;
	private static float ms_BaseTimeScale = 1f;
	private static float ms_PauseTimeScale = 1f;
	private static float ms_EnemyTimeScale = 1f;
	private static float ms_PlayerTimeScale = 1f;
	private static float ms_TutorialTimeScale = 1f;
	/// <summary>
	/// Used alone, in place of the product, while the debug slider is toggled on; ResetAllTimeScale
	/// leaves it unchanged.
	/// </summary>
	private static float ms_DebugTimeScale = 1f;
	private IList<TimerSubscriber> _subscribers;
	/// <summary>
	/// Rebuilt every Update so that removal happens after the loop over _subscribers, since
	/// removing inside that foreach would throw.
	/// </summary>
	private HashSet<TimerSubscriber> _deleteSubscribers;
	/// <summary>
	/// Callbacks are queued and run after the loop, so a callback may register or unregister timers
	/// without changing the list being enumerated.
	/// </summary>
	private IList<Action> _completeCallbacks;

	private float _startTimerTime;
	private float _endTimerTime;

    private void Awake()
    {
		Timer.Instance = this;
		this._subscribers = new List<TimerSubscriber>();
		this._deleteSubscribers = new HashSet<TimerSubscriber>();
		this._completeCallbacks = new List<Action>();
    }

    private void OnDestroy()
    {
        Timer.Instance = null;
        if (this._subscribers != null)
		{
			this._subscribers.Clear();
		}
		if (this._deleteSubscribers != null)
		{
			this._deleteSubscribers.Clear();
		}
		if (this._completeCallbacks != null)
		{
			this._completeCallbacks.Clear();
		}
    }

    private void Update()
    {
		// Time.deltaTime is 0 when Time.timeScale is 0, so in that case no subscriber advances,
		// including those that ignore time scale.
		if (Time.deltaTime == 0f)
		{
			return;
		}
		this._deleteSubscribers.Clear();
		this._completeCallbacks.Clear();
		foreach (TimerSubscriber current in this._subscribers)
		{
			if (!current.ignoreTimeScale)
			{
					current.accuTime += Time.deltaTime;
			}
			else
			{
				current.accuTime += Time.unscaledDeltaTime;
			}
			if (current.accuTime >= current.period)
			{
				// Reset to zero rather than reduced by period, so any overshoot past the period is
				// dropped.
				current.accuTime = 0;
				this._completeCallbacks.Add(current.completeCallback);
				current.accuRepeatTimes++;
				// A repeat of -1 never ends. Otherwise the count is checked after it is
				// incremented, so the default 0 and a value of 1 both stop after one firing, and 3
				// stops after the third.
				if (current.repeat != -1 && current.accuRepeatTimes >= current.repeat)
				{
					this._deleteSubscribers.Add(current);
				}
			}
		}
		foreach (TimerSubscriber subscriber in this._deleteSubscribers)
		{
			Timer.Unregister(subscriber);
		}
		foreach (Action callback in this._completeCallbacks)
		{
			callback();
		}
    }


	/// <summary>
	/// Compares with object.Equals, so a null objId matches any ID-less subscriber.
	/// </summary>
	public static bool HasRegister(object objId)
	{
		if (Timer.Instance == null)
		{
			return false;
		}
		foreach (TimerSubscriber current in Timer.Instance._subscribers)
		{
			if (object.Equals(current.objId, objId))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 不需提供ID的註冊
	/// </summary>
	public static bool HasRegister(Action completeCallback)
	{
		if (Timer.Instance == null)
		{
			return false;
		}
		foreach (TimerSubscriber current in Timer.Instance._subscribers)
		{
			if (current.objId == null && current.completeCallback == completeCallback)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns -1 when there is no instance or no ID-less subscriber with this callback;
	/// GetAccuTime follows the same rule.
	/// </summary>
	public static float GetPeriodTime(Action completeCallback)
	{
		if (Timer.Instance == null)
		{
			return -1;
		}
		foreach (TimerSubscriber current in Timer.Instance._subscribers)
		{
			if (current.objId == null && current.completeCallback == completeCallback)
			{
				return current.period;
			}
		}
		return -1;
	}

	public static float GetAccuTime(Action completeCallback)
	{
		if (Timer.Instance == null)
		{
			return -1;
		}
		foreach (TimerSubscriber current in Timer.Instance._subscribers)
		{
			if (current.objId == null && current.completeCallback == completeCallback)
			{
				return current.accuTime;
			}
		}
		return -1;
	}

	/// <summary>
	/// A second registration with an equal objId is silently ignored, and the existing timer keeps
	/// its settings and progress.
	/// </summary>
	public static void Register(object objId, float period, Action completeCallback, int repeatTimes = 0, bool ignoreTimeScale = false)
	{
		if (Timer.Instance == null || Timer.HasRegister(objId))
		{
			return;
		}
		TimerSubscriber timerSubscriber = new TimerSubscriber();
		timerSubscriber.objId = objId;
		timerSubscriber.period = period;
		timerSubscriber.completeCallback = completeCallback;
		timerSubscriber.repeat = repeatTimes;
		timerSubscriber.ignoreTimeScale = ignoreTimeScale;
		Timer.Instance._subscribers.Add(timerSubscriber);
	}

	/// <summary>
	/// 不需提供ID的註冊，Register與Unregister要成對
	/// </summary>
	public static void Register(float period, Action completeCallback, int repeatTimes = 0, bool ignoreTimeScale = false)
	{
		if (Timer.Instance == null)
		{
			return;
		}
		TimerSubscriber timerSubscriber = null;
		// Matches on the callback alone, whatever the objId, and replaces only the first match,
		// which restarts its accumulated time.
		foreach (TimerSubscriber current in Timer.Instance._subscribers)
		{
			if (current.completeCallback == completeCallback)
			{
				timerSubscriber = current;
				break;
			}
		}
		if (timerSubscriber != null)
		{
			Timer.Unregister(timerSubscriber);
		}
		TimerSubscriber timerSubscriber2 = new TimerSubscriber();
		timerSubscriber2.objId = null;
		timerSubscriber2.period = period;
		timerSubscriber2.completeCallback = completeCallback;
		timerSubscriber2.repeat = repeatTimes;
		timerSubscriber2.ignoreTimeScale = ignoreTimeScale;
		Timer.Instance._subscribers.Add(timerSubscriber2);
	}

	public static void Unregister(TimerSubscriber subscriber)
	{
		if (Timer.Instance == null)
		{
			return;
		}
		Timer.Instance._subscribers.Remove(subscriber);
	}

	public static void Unregister(object objId)
	{
		if (Timer.Instance == null)
		{
			return;
		}
		TimerSubscriber timerSubscriber = null;
		foreach (TimerSubscriber current in Timer.Instance._subscribers)
		{
			if (object.Equals(current.objId, objId))
			{
				timerSubscriber = current;
				break;
			}
		}
		if (timerSubscriber != null)
		{
			Timer.Instance._subscribers.Remove(timerSubscriber);
		}
	}

	public static void Unregister(Action callback)
	{
		if (Timer.Instance == null)
		{
			return;
		}
		// Matches are gathered first and removed afterwards, because removing during the foreach
		// would throw; every subscriber with this callback goes, with or without an ID.
		IList<TimerSubscriber> list = new List<TimerSubscriber>();
		foreach (TimerSubscriber current in Timer.Instance._subscribers)
		{
			if (current.completeCallback == callback)
			{
				list.Add(current);
			}
		}
		foreach (TimerSubscriber subscriber in list)
		{
			Timer.Instance._subscribers.Remove(subscriber);
		}
	}

	public static void DropAllRegisters()
	{
		Timer.Instance._subscribers.Clear();
	}

	public static void SetTimeScale(float timeScale)
	{
		Timer.ms_TimeScale = timeScale;
		Timer.UpdateTimeScale();
	}

	public static void SetBaseTimeScale(float baseValue)
	{
		Timer.ms_BaseTimeScale = baseValue;
		Timer.UpdateTimeScale();
	}
	public static void SetPlayerTimeScale(float value)
	{
		Timer.ms_PlayerTimeScale = value;
		Timer.UpdateTimeScale();
	}

	public static void SetEnemyTimeScale(float value)
	{
		Timer.ms_EnemyTimeScale = value;
		Timer.UpdateTimeScale();
	}

	public static void SetPauseTimeScale(float value)
	{
		Timer.ms_PauseTimeScale = value;
		Timer.UpdateTimeScale();
	}
	
	public static void SetTutorialTimeScale(float value)
	{
		Timer.ms_TutorialTimeScale = value;
		Timer.UpdateTimeScale();
	}

	public static void SetDebugTimeScale(float value)
	{
		Timer.ms_DebugTimeScale = value;
		Timer.UpdateTimeScale();
	}

	private static void UpdateTimeScale()
	{
		// While the debug slider is toggled on, only the debug factor applies.
		if (DebugTimeScaleSlider.Get() != null && DebugTimeScaleSlider.Get().OnToggled)
		{
			Time.timeScale = Timer.ms_DebugTimeScale;
		}
		else
		{
			// Example: base 0.5 and player 2 with the rest at 1 give 1.0; any factor at 0, such as
			// pause, stops scaled time.
			Time.timeScale = Timer.ms_TimeScale * ms_BaseTimeScale * Timer.ms_PlayerTimeScale * Timer.ms_EnemyTimeScale * Timer.ms_TutorialTimeScale * Timer.ms_PauseTimeScale;
		}
	}

	public static void ResetAllTimeScale()
	{
		Timer.ms_TimeScale = 1f;
		Timer.ms_BaseTimeScale = 1f;
		Timer.ms_PauseTimeScale = 1f;
		Timer.ms_EnemyTimeScale = 1f;
		Timer.ms_PlayerTimeScale = 1f;
		Timer.ms_TutorialTimeScale = 1f;
		Timer.UpdateTimeScale();
	}

	public static float GetBaseTimeScale()
	{
		return Timer.ms_BaseTimeScale;
	}

	public static void SetStartTimer()
    {
		// Time.time is scaled game time, so the measured span shrinks or grows with
		// Time.timeScale.
		Instance._startTimerTime = Time.time;
	}

	public static void SetStopTimer()
    {
		Instance._endTimerTime = Time.time;
    }

	public static float GetCurrentTimerTime()
    {
		return Time.time - Instance._startTimerTime;
	}

	public static float GetTimerTime()
	{
		// Span between the last start and stop calls; calling stop before start gives a negative
		// value.
		return Instance._endTimerTime - Instance._startTimerTime;
	}

	internal static void Debug_ShowTimeScales()
	{
		UnityEngine.Debug.Log("Time.timeScale = (" + Timer.ms_TimeScale + "*" + Timer.ms_BaseTimeScale + ") *" + Timer.ms_PlayerTimeScale + "*" + Timer.ms_EnemyTimeScale + "*" + Timer.ms_TutorialTimeScale + "*" + Timer.ms_PauseTimeScale + ")");
	}


}
