using System;
using UnityEngine;

/// <summary>
/// Turns the active controller driver's per-frame flags into the game's input events. Each
/// frame, every flag the driver reports as true raises its event once; menus and fight states
/// subscribe to the events they handle. While ControllerInputLock is set no event is raised
/// (letterbox cutscenes, tutorial pauses), but the driver can still be read through
/// GetInputController.
/// </summary>
public class GamepadController : MonoBehaviour
{
	private static GamepadController ms_Instance;

	public static Action OnPressButtonA;
	public static Action OnPressButtonB;
	public static Action OnPressButtonX;
	public static Action OnPressButtonY;
	public static Action OnPressButtonStart;
	public static Action OnPressButtonOption;
	public static Action OnPressL1;
	public static Action OnPressR1;

	public static Action OnAttack;
	public static Action OnCounterEnemyA;
	public static Action OnCounterEnemyB1;
	public static Action OnCounterEnemyB2;
	public static Action OnCounterEnemyB3;

	public static Action OnChargingStartEvent;
	public static Action OnChargingEndEvent;

	public static Action OnMotionChargingStartEvent;
	public static Action OnMotionChargingEndEvent;
	/// <summary>
	/// Raised by the fight states when a motion swing lands a charged or a regular attack.
	/// </summary>
	public static Action MotionTriggerChargeAttackEvent;
	public static Action MotionTriggerRegularAttackEvent;

	public static Action OnTIA_FranticTap;
	public static Action OnTIA_TimedTap;
	public static Action OnTIA_SwipeUp;
	public static Action OnTIA_SwipeDown;
	public static Action OnTIA_SwipeLeft;
	public static Action OnTIA_SwipeRight;

	public static Action OnGetGoodieEvent;

	public static Action OnKOIconSelect;
	public static Action OnHoldingKOIcon;
	public static Action OnKOTrigger;

	public static Action OnLeftStickUpEvent;
	public static Action OnLeftStickDownEvent;
	public static Action OnLeftStickLeftEvent;
	public static Action OnLeftStickRightEvent;

	public static Action OnRightStickUpEvent;
	public static Action OnRightStickDownEvent;
	public static Action OnRightStickLeftEvent;
	public static Action OnRightStickRightEvent;

	public static Action DoRunnerJumpEvent;
	public static Action DoRunnerSlideEvent;

	public bool ControllerInputLock { get; set; }

	private ControllerInputDriver _driver;

	/// <summary>
	/// The controller in the scene, else one created on the shared singleton object.
	/// </summary>
	public static GamepadController Get()
	{
		if (ms_Instance == null)
		{
			ms_Instance = FindObjectOfType<GamepadController>();
			if (ms_Instance == null)
			{
				GameObject go = GameObject.Find(HamsterdamDefine.SINGLETON_NAME);
				if (go == null)
				{
					go = new GameObject(HamsterdamDefine.SINGLETON_NAME);
					DontDestroyOnLoad(go);
				}
				ms_Instance = go.AddComponent<GamepadController>();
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
		FindDriver();
	}

	private void OnDestroy()
	{
		if (ms_Instance == this)
		{
			ms_Instance = null;
		}
	}

	/// <summary>
	/// The driver on this object; the port's JoyCon driver is added when there is none.
	/// </summary>
	private void FindDriver()
	{
		_driver = GetComponent<ControllerInputDriver>();
		if (_driver == null)
		{
			_driver = gameObject.AddComponent<SwitchJoyConInputDriver>();
		}
	}

	public ControllerInputDriver GetInputController()
	{
		if (_driver == null)
		{
			FindDriver();
		}
		return _driver;
	}

	private void Update()
	{
		ControllerInputDriver d = GetInputController();
		if (d == null || ControllerInputLock)
		{
			return;
		}

		Raise(d.PressButtonA, OnPressButtonA);
		Raise(d.PressButtonB, OnPressButtonB);
		Raise(d.PressButtonX, OnPressButtonX);
		Raise(d.PressButtonY, OnPressButtonY);
		Raise(d.PressButtonStart, OnPressButtonStart);
		Raise(d.PressButtonOption, OnPressButtonOption);
		Raise(d.PressL1, OnPressL1);
		Raise(d.PressR1, OnPressR1);

		Raise(d.RegularAttack, OnAttack);
		Raise(d.CounterEnemyA, OnCounterEnemyA);
		Raise(d.CounterEnemyB1, OnCounterEnemyB1);
		Raise(d.CounterEnemyB2, OnCounterEnemyB2);
		Raise(d.CounterEnemyB3, OnCounterEnemyB3);

		Raise(d.ChargingStart, OnChargingStartEvent);
		Raise(d.ChargingEnd, OnChargingEndEvent);
		Raise(d.MotionChargingStart, OnMotionChargingStartEvent);
		Raise(d.MotionChargingEnd, OnMotionChargingEndEvent);

		Raise(d.TIA_FranticTap, OnTIA_FranticTap);
		Raise(d.TIA_TimedTap, OnTIA_TimedTap);
		Raise(d.TIA_SwipeUp, OnTIA_SwipeUp);
		Raise(d.TIA_SwipeDown, OnTIA_SwipeDown);
		Raise(d.TIA_SwipeLeft, OnTIA_SwipeLeft);
		Raise(d.TIA_SwipeRight, OnTIA_SwipeRight);

		Raise(d.GetGoodieBag, OnGetGoodieEvent);

		Raise(d.SelectKOIcon, OnKOIconSelect);
		Raise(d.HoldingKOIcon, OnHoldingKOIcon);
		Raise(d.TriggerKO, OnKOTrigger);

		Raise(d.LeftStickUp, OnLeftStickUpEvent);
		Raise(d.LeftStickDown, OnLeftStickDownEvent);
		Raise(d.LeftStickLeft, OnLeftStickLeftEvent);
		Raise(d.LeftStickRight, OnLeftStickRightEvent);

		Raise(d.RightStickUp, OnRightStickUpEvent);
		Raise(d.RightStickDown, OnRightStickDownEvent);
		Raise(d.RightStickLeft, OnRightStickLeftEvent);
		Raise(d.RightStickRight, OnRightStickRightEvent);

		Raise(d.DoRunnerJump, DoRunnerJumpEvent);
		Raise(d.DoRunnerSlide, DoRunnerSlideEvent);
	}

	private static void Raise(bool flag, Action handlers)
	{
		if (flag && handlers != null)
		{
			handlers();
		}
	}
}
