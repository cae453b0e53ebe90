/*
 * Holds the motion-control settings and event hooks for JoyCon input. These are snap and move
 * events per JoyCon, double-JoyCon snap events and a drum drop event, plus direction gates, the
 * primary hand and the choice of single or double JoyCon. The gates start from MOVE_THRESHOLD and
 * SNAP_THRESHOLD, and SetMoveGates and SetSnapGates can overwrite them. Update returns at once
 * while MotionInputLock is set, which it is by default, and isMotionEnable reports false. The
 * singleton is found in the scene, registered in Awake, or created on a GlobalManager object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MotionController : MonoBehaviour
{
    private static readonly int   NUMBER_OF_CONTROLLERS            = 2;
    public   static readonly float SNAP_THRESHOLD = 1.0f;
    private static readonly float SNAP_DETECTING_LATENCY = 0.1f;
    public   static readonly float MOVE_THRESHOLD = 0.5f;
    private static readonly float MOVE_DETECTING_LATENCY = 0.1f;

    private static readonly bool USE_REPOST_FEATURE = true;

    private static readonly int UPDATE_CONTROLLER_STATE_FRAMES = 10;

    private static MotionController ms_Instance;

    /// <summary>
    /// Static, so handlers attached here outlive any single MotionController instance.
    /// </summary>
    public static Action<bool> ControllerChangedEvent;


    /// <summary>
    /// Each of these is a plain public delegate field, so any caller can add handlers or replace
    /// the whole invocation list with =.
    /// </summary>
    public Action LeftJoyConSnapUpEvent;
    public Action LeftJoyConSnapDownEvent;
    public Action LeftJoyConSnapLeftEvent;
    public Action LeftJoyConSnapRightEvent;

    public Action RightJoyConSnapUpEvent;
    public Action RightJoyConSnapDownEvent;
    public Action RightJoyConSnapLeftEvent;
    public Action RightJoyConSnapRightEvent;

    public Action LeftJoyConMoveUpEvent;
    public Action LeftJoyConMoveDownEvent;
    public Action LeftJoyConMoveLeftEvent;
    public Action LeftJoyConMoveRightEvent;

    public Action RightJoyConMoveUpEvent;
    public Action RightJoyConMoveDownEvent;
    public Action RightJoyConMoveLeftEvent;
    public Action RightJoyConMoveRightEvent;

    public Action DoubleJoyConSnapUpEvent;
    public Action DoubleJoyConSnapDownEvent;
    public Action DoubleJoyConSnapLeftEvent;
    public Action DoubleJoyConSnapRightEvent;

    public Action DrumDropEvent;

    /// <summary>
    /// Allocated with room for NUMBER_OF_CONTROLLERS (2) entries, but starts empty.
    /// </summary>
    private IList<NSController> _controllers = new List<NSController>(NUMBER_OF_CONTROLLERS);

    private float _leftSnapMul  = 1.0f;
    private float _rightSnapMul = 1.0f;
    private float _leftMoveGate;
    private float _rightMoveGate;
    private float _upMoveGate;
    private float _downMoveGate;
    private float _leftSnapGate;
    private float _rightSnapGate;
    private float _upSnapGate;
    private float _downSnapGate;

    private bool _leftDrumstickUp;
    private bool _rightDrumstickUp;

    private Vector3 _rightJoyConAngularVelocity = Vector3.zero;
    private Vector3 _leftJoyConAngularVelocity  = Vector3.zero;

    private Vector3 _rightJoyConAngle = Vector3.zero;
    private Vector3 _leftJoyConAngle  = Vector3.zero;
    private float _leftSnapThreshold;
    private float _rightSnapThreshold;
    private float _leftMoveThreshold;
    private float _rightMoveThreshold;
    private float _doubleSnapThreshold;
    private bool _useLeftRepositionPose;
    private bool _useRightRepositionPose;

    private bool _isPrimaryRightHand   = true;
    private bool _isDefaultMethod      = true;
    /// <summary>
    /// Defaults to true, so Update does nothing until a caller clears MotionInputLock.
    /// </summary>
    private bool _motionInputLock      = true;
    private bool _initialized          = false;

    /// <summary>
    /// 當開啟與否的標記
    /// </summary>
    private bool _noDeviceFlag = false;
    private bool _doUpdateControllerState = false;
    private int  _updateControllerState = 0;

    public Vector3 LeftJoyConAngle
    {
        get
        {
            return _leftJoyConAngle;
        }
    }

    public Vector3 RightJoyConAngle
    {
        get
        {
            return _rightJoyConAngle;
        }
    }

    public bool IsDefaultMethod
    {
        get
        {
            return _isDefaultMethod;
        }
    }

    public bool IsPrimaryRightHand
    {
        get
        {
            return _isPrimaryRightHand;
        }
    }

    public Vector3 LeftJoyConAngularVelocity
    {
        get
        {
            return _leftJoyConAngularVelocity;
        }
    }

    public Vector3 RightJoyConAngularVelocity
    {
        get
        {
            return _rightJoyConAngularVelocity;
        }
    }

    /// <summary>
    /// Writable from outside. Setting it to false lets Update continue past its early return.
    /// </summary>
    public bool MotionInputLock
    {
        get
        {
            return _motionInputLock;
        }
        set
        {
            _motionInputLock = value;
        }
    }

    /// <summary>
    /// Get Singelton Instance
    /// </summary>
    /// <returns></returns>
    public static MotionController Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<MotionController>();
            if (ms_Instance == null)
            {
                var go = GameObject.Find("GlobalManager");
                if (go == null)
                {
                    go = new GameObject("GlobalManager");
                }
                ms_Instance = go.AddComponent<MotionController>();
                ms_Instance.Initial();
                // Only an instance created here is marked to survive scene loads. One found by
                // FindObjectOfType or registered in Awake keeps its normal scene lifetime.
                DontDestroyOnLoad(ms_Instance);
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
            // Destroys only the duplicate component, so its GameObject and other components stay.
            Destroy(this);
            return;
        }

        Initial();
    }

    private void Initial()
    {
        if(_initialized)
        {
            return;
        }
        // Initial can run from Awake and again from Get, so the flag keeps the second call from
        // resetting the gates.
        _initialized = true;

        InitialGates();
    }

    private void OnDestroy()
    {

    }

    /// <summary>
    /// Its parameters match the SceneManager.sceneLoaded delegate. It forwards to
    /// DoLevelFinishedLoading, whose body is empty.
    /// </summary>
    private void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        DoLevelFinishedLoading();
    }

    private void DoLevelFinishedLoading()
    {
    }

    private void CallControllerApplet()
    {
        _doUpdateControllerState = true;
        // Sets the flag and loads the counter with UPDATE_CONTROLLER_STATE_FRAMES (10). Nothing
        // else happens here.
        _updateControllerState = UPDATE_CONTROLLER_STATE_FRAMES;
    }

    private void Update()
    {
        if (_motionInputLock)
        {
            return;
        }
    }

    /// <summary>
    /// 當本次的檢查十分有效的時候，就能開啟偵測。
    /// </summary>
    public bool isMotionEnable()
    {
        // Reads no state, so the result doesn't depend on the lock, the gates or the controllers.
        return false;
    }

    public void InitialGates()
    {
        // Left, right and down use the full thresholds while up gets two-thirds: MOVE 0.5 / 1.5 ≈
        // 0.333 and SNAP 1.0 / 1.5 ≈ 0.667.
        _leftMoveGate  = MOVE_THRESHOLD;
        _rightMoveGate = MOVE_THRESHOLD;
        _upMoveGate    = MOVE_THRESHOLD/1.5f;
        _downMoveGate  = MOVE_THRESHOLD;
        _leftSnapGate  = SNAP_THRESHOLD;
        _rightSnapGate = SNAP_THRESHOLD;
        _upSnapGate    = SNAP_THRESHOLD/1.5f;
        _downSnapGate  = SNAP_THRESHOLD;
    }

    /// <summary>
    /// 設置移動判定閥值
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <param name="up"></param>
    /// <param name="down"></param>
    public void SetMoveGates(float left, float right, float up, float down)
    {
        // Values are stored as given, with no range check. InitialGates restores the defaults.
        _leftMoveGate = left;
        _rightMoveGate = right;
        _upMoveGate = up;
        _downMoveGate = down;
    }

    /// <summary>
    /// 設置快速移動判定閥值
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <param name="up"></param>
    /// <param name="down"></param>
    public void SetSnapGates(float left,float right,float up,float down)
    {
        // Works like SetMoveGates for the snap gates: no checks, and InitialGates puts back the
        // SNAP_THRESHOLD-based values.
        _leftSnapGate = left;
        _rightSnapGate = right;
        _upSnapGate = up;
        _downSnapGate = down;
    }
    /// <summary>
    /// 設置玩家用手（如果是雙JoyCon操作，此方法不起作用）
    /// </summary>
    /// <param name="rightHand">TRUE:設置為右手操作,FALSE:設置為左手操作</param>
    public void SetPrimaryHand(bool rightHand)
    {
        // Only stored here and read back through IsPrimaryRightHand.
        _isPrimaryRightHand = rightHand;
    }
    /// <summary>
    /// 設置玩家使用的方法
    /// </summary>
    /// <param name="defaultMethod">TRUE:設置為單一JoyCon操作,FALSE:設置為雙JoyCon操作</param>
    public void SetDefaultMethod(bool defaultMethod)
    {
        // Only stores the flag. The gates and thresholds are left as they are.
        _isDefaultMethod = defaultMethod;
    }


}
