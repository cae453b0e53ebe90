using System;

/// <summary>
/// One scheduled callback. accuTime counts toward period, then returns to 0.
/// </summary>
public class TimerSubscriber
{
	public object objId;

	public float period;

	public float accuTime;

	public Action completeCallback;

	/// <summary>
	/// 要重複幾次
	/// </summary>
	public int repeat;

	/// <summary>
	/// 已重複幾次
	/// </summary>
	public int accuRepeatTimes;

	/// <summary>
	/// 是否更新受 Time.timeScale 影響
	/// </summary>
	public bool ignoreTimeScale;
}
