/*
 * Runs a singleton metronome whose coroutine raises StepTickHandler once per interval and
 * MajorTickHandler once every _step ticks. The interval is (60 / bpm) / (base / 4) seconds. The
 * static accessors and start/stop calls go through the instance set in Awake, so they need this
 * component's Awake to have run first.
 */
using UnityEngine;
using System.Collections;

public class Metronome : MonoBehaviour {
	public static System.Action MajorTickHandler;
	public static System.Action StepTickHandler;

	[SerializeField]
	private int _base = 4;

	[SerializeField]
	private float _bpm = 70.0f;

	[SerializeField]
	private int _step = 4;

	private static Metronome instance;

	public static Metronome Instance {
		get { 
			return instance;
		}
	}

	public static int Base {
		get {
			return instance._base;
		}
	}

	/// <summary>
	/// With bpm 70 and base 4 this is about 0.857 s; base 8 halves it to about 0.429 s.
	/// </summary>
	public static float Interval {
		get{
			return instance._interval;
		}
	}

	public static float IntervalPerBeat {
		get {
			// Interval times steps, for example 0.857 × 4 ≈ 3.43 s between major ticks.
			return instance._interval * instance._step;
		}
	}

	public static float SecondPerBeat {
		get {
			// Depends only on bpm, not on _base.
			return 60f / instance._bpm;
		}
	}

	/// <summary>
	/// Counts 1 to _step within a measure.
	/// </summary>
	private int _currentStep = 1;

    private int _currentMeasure;

    private float _interval;

	private float _nextTime;

	void Awake() {
		instance = this;
		float unitPerMeasure = (_base / 4f);
		float intPerMeasure = 60f / _bpm;
		_interval = intPerMeasure / unitPerMeasure;
	}

	void OnDestroy() {
		// Only MajorTickHandler is reset here; StepTickHandler keeps its subscribers.
		MajorTickHandler = null;
	}

	public static void StartMetronome() {
		instance.DoStartMetronome();
	}

	public static void StopMetroneme() {
		instance.DoStopMetronome();
	}

	private void DoStartMetronome() {
		// Stopping by name first keeps a restart from running two tick loops at once.
		StopCoroutine("DoTick");
		_currentStep = 1;
		float unitPerMeasure = (_base / 4f);
		float intPerMeasure = 60f / _bpm;
		_interval = intPerMeasure / unitPerMeasure;
		// Schedules ticks from the moment of starting.
		_nextTime = Time.time;
		StartCoroutine("DoTick");
	}

	private void DoStopMetronome() {
		StopCoroutine("DoTick");
	}

	private IEnumerator DoTick() {
		while (true) {
			// Deadlines accumulate from _nextTime rather than from when the wait ended, so late
			// frames do not drift the beat: 0.857, 1.714 and so on.
			_nextTime = _nextTime + _interval;
			yield return new WaitForSeconds(_nextTime - Time.time);
			_currentStep++;

			if (StepTickHandler != null) {
				StepTickHandler();
			}

			// With _step 4 the step counter reaches 2, 3, 4 and then 5, which resets it to 1 and
			// raises the major tick; step ticks fire on every tick, including just before each
			// major one.
			if (_currentStep > _step) {
				_currentStep = 1;
				_currentMeasure++;
				if (MajorTickHandler != null) {
					MajorTickHandler();
				}
			}
		}
	}
}
