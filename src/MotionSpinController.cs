/*
 * Recognizes a full circle traced with one JoyCon by listening to MotionController's move events
 * for each direction. Each move goes first to JudgeGesture, which keeps a start direction, a
 * current direction and a signed progress per JoyCon. It then goes to JudgeProgress, which fires
 * that JoyCon's clockwise or counter-clockwise spin event when a full turn is reached and clears
 * the state. Both steps do nothing until EnableDetecting is called, because Initial turns
 * detection off. ResetParameters clears both JoyCons' state between attempts.
 */
using System;
using UnityEngine;

/// <summary>
/// 計算體感轉圈動作，目前用於 QTE 轉圈攻擊
/// </summary>
public class MotionSpinController : MonoBehaviour
{
    private static MotionSpinController ms_Instance;

    public Action RightJoyConSpinClockwiseEvent;
    public Action RightJoyConSpinCounterClockwiseEvent;
    public Action LeftJoyConSpinClockwiseEvent;
    public Action LeftJoyConSpinCounterClockwiseEvent;

    /// <summary>
    /// Per-JoyCon tracking. NONE means no gesture is in progress, and the next move starts one.
    /// </summary>
    private eJoyConSnapDirection _leftStartDir;
    private eJoyConSnapDirection _leftCurrentDir;
    private eJoyConSnapDirection _rightStartDir;
    private eJoyConSnapDirection _rightCurrentDir;

    /// <summary>
    /// Signed turn count in quarter steps: +0.25 for each clockwise step and −0.25 for each
    /// counter-clockwise step.
    /// </summary>
    private float _leftSpinProgress;
    private float _rightSpinProgress;

    private bool _detecting;

    /// <summary>
    /// Initial can run from Awake and again from Get after AddComponent. This flag keeps the eight
    /// move handlers from being subscribed twice.
    /// </summary>
    private bool _initialized;

    /// <summary>
    /// Get Singelton Instance
    /// </summary>
    /// <returns></returns>
    public static MotionSpinController Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<MotionSpinController>();
            if (ms_Instance == null)
            {
                var go = GameObject.Find("GlobalManager");
                if (go == null)
                {
                    go = new GameObject("GlobalManager");
                }
                ms_Instance = go.AddComponent<MotionSpinController>();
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
            // Destroys only the duplicate component; its GameObject stays.
            Destroy(this);
            return;
        }

        Initial();
    }

    private void OnDestroy()
    {
        // Each unsubscribe goes through MotionController.Get(), which finds the current instance
        // or creates one on GlobalManager if none exists.
        MotionController.Get().RightJoyConMoveUpEvent    -= RightMoveUpHandler;
        MotionController.Get().RightJoyConMoveRightEvent -= RightMoveRightHandler;
        MotionController.Get().RightJoyConMoveLeftEvent  -= RightMoveLeftHandler;
        MotionController.Get().RightJoyConMoveDownEvent  -= RightMoveDownHandler;
          
        MotionController.Get().LeftJoyConMoveUpEvent     -= LeftMoveUpHandler;
        MotionController.Get().LeftJoyConMoveRightEvent  -= LeftMoveRightHandler;
        MotionController.Get().LeftJoyConMoveLeftEvent   -= LeftMoveLeftHandler;
        MotionController.Get().LeftJoyConMoveDownEvent   -= LeftMoveDownHandler;
    }

    private void Initial()
    {
        if (_initialized)
        {
            return;
        }
        _initialized = true;

        // The first Get() here finds or creates the MotionController that supplies all eight move
        // events.
        MotionController.Get().RightJoyConMoveUpEvent    += RightMoveUpHandler;
        MotionController.Get().RightJoyConMoveRightEvent += RightMoveRightHandler;
        MotionController.Get().RightJoyConMoveLeftEvent  += RightMoveLeftHandler;
        MotionController.Get().RightJoyConMoveDownEvent  += RightMoveDownHandler;

        MotionController.Get().LeftJoyConMoveUpEvent     += LeftMoveUpHandler;
        MotionController.Get().LeftJoyConMoveRightEvent  += LeftMoveRightHandler;
        MotionController.Get().LeftJoyConMoveLeftEvent   += LeftMoveLeftHandler;
        MotionController.Get().LeftJoyConMoveDownEvent   += LeftMoveDownHandler;

        // Detection starts off, so move events are ignored and no spin fires until a caller runs
        // EnableDetecting.
        DisableDetecting();
    }

    /// <summary>
    /// 開啟體感轉圈的偵測
    /// </summary>
    public void EnableDetecting()
    {
        // Doesn't clear progress, so a partial turn left from before detection was disabled
        // continues from where it stopped. Call ResetParameters first for a clean start.
        _detecting = true;
    }

    /// <summary>
    /// 關閉體感轉圈的偵測
    /// </summary>
    public void DisableDetecting()
    {
        _detecting = false;
    }

    /// <summary>
    /// 重設計算中的參數
    /// </summary>
    public void ResetParameters()
    {
        // Also sets both current directions to NONE, so the next move on either JoyCon starts a
        // new gesture at 0.
        _leftSpinProgress = 0f;
        _rightSpinProgress = 0f;
        _leftStartDir = eJoyConSnapDirection.NONE;
        _leftCurrentDir = eJoyConSnapDirection.NONE;
        _rightStartDir = eJoyConSnapDirection.NONE;
        _rightCurrentDir = eJoyConSnapDirection.NONE;
    }

    #region Right JoyCon

    /// <summary>
    /// Every right-JoyCon handler updates the right-side state and passes true, so JudgeProgress
    /// raises the right-JoyCon events. The left handlers below mirror this with false.
    /// </summary>
    private void RightMoveUpHandler()
    {
        JudgeGesture(ref _rightStartDir, ref _rightCurrentDir, ref _rightSpinProgress, eJoyConSnapDirection.UP);
        JudgeProgress(ref _rightStartDir, ref _rightCurrentDir, ref _rightSpinProgress, true);
    }

    private void RightMoveRightHandler()
    {
        JudgeGesture(ref _rightStartDir, ref _rightCurrentDir, ref _rightSpinProgress, eJoyConSnapDirection.RIGHT);
        JudgeProgress(ref _rightStartDir, ref _rightCurrentDir, ref _rightSpinProgress, true);
    }

    private void RightMoveDownHandler()
    {
        JudgeGesture(ref _rightStartDir, ref _rightCurrentDir, ref _rightSpinProgress, eJoyConSnapDirection.DOWN);
        JudgeProgress(ref _rightStartDir, ref _rightCurrentDir, ref _rightSpinProgress, true);
    }

    private void RightMoveLeftHandler()
    {
        JudgeGesture(ref _rightStartDir, ref _rightCurrentDir, ref _rightSpinProgress, eJoyConSnapDirection.LEFT);
        JudgeProgress(ref _rightStartDir, ref _rightCurrentDir, ref _rightSpinProgress, true);
    }

    #endregion

    #region Left JoyCon

    private void LeftMoveUpHandler()
    {
        JudgeGesture(ref _leftStartDir, ref _leftCurrentDir, ref _leftSpinProgress, eJoyConSnapDirection.UP);
        JudgeProgress(ref _leftStartDir, ref _leftCurrentDir, ref _leftSpinProgress, false);
    }

    private void LeftMoveRightHandler()
    {
        JudgeGesture(ref _leftStartDir, ref _leftCurrentDir, ref _leftSpinProgress, eJoyConSnapDirection.RIGHT);
        JudgeProgress(ref _leftStartDir, ref _leftCurrentDir, ref _leftSpinProgress, false);
    }

    private void LeftMoveDownHandler()
    {
        JudgeGesture(ref _leftStartDir, ref _leftCurrentDir, ref _leftSpinProgress, eJoyConSnapDirection.DOWN);
        JudgeProgress(ref _leftStartDir, ref _leftCurrentDir, ref _leftSpinProgress, false);
    }

    private void LeftMoveLeftHandler()
    {
        JudgeGesture(ref _leftStartDir, ref _leftCurrentDir, ref _leftSpinProgress, eJoyConSnapDirection.LEFT);
        JudgeProgress(ref _leftStartDir, ref _leftCurrentDir, ref _leftSpinProgress, false);
    }

    #endregion

    private void JudgeGesture(ref eJoyConSnapDirection startDir, ref eJoyConSnapDirection currentDir, ref float progress, eJoyConSnapDirection direction)
    {
        if (!_detecting)
        {
            return;
        }
        // Steps follow the cycle UP → RIGHT → DOWN → LEFT → UP. Example from NONE: UP starts a
        // gesture at 0, then RIGHT gives 0.25, DOWN 0.5, LEFT 0.75 and UP 1.0.
        if (IsClockWise(currentDir, direction))
        {
            progress += 0.25f;
            currentDir = direction;
        }
        else if (IsCounterClockWise(currentDir, direction))
        {
            // Turning back undoes progress. For example, UP then RIGHT gives 0.25, and a following
            // UP returns it to 0 with current set to UP.
            progress -= 0.25f;
            currentDir = direction;
        }
        else if (currentDir == direction)
        {
            // Repeated events in the same direction are ignored, so holding one direction adds no
            // progress.
            return;
        }
        else
        {
            // Reached on a jump to the opposite direction (UP then DOWN) or when current is NONE.
            // The gesture restarts from this direction with progress 0.
            startDir = direction;
            currentDir = direction;
            progress = 0f;
        }
    }

    private void JudgeProgress(ref eJoyConSnapDirection startDir, ref eJoyConSnapDirection currentDir, ref float progress, bool isRightJoyCon)
    {
        if (!_detecting)
        {
            return;
        }
        // This check runs after every step. Four quarter steps in one direction give exactly ±1.0,
        // which passes; three give 0.75, which waits.
        if (Mathf.Abs(progress) < 0.95f)
        {
            return;
        }

        // The sign is taken before progress is cleared, and it picks clockwise or
        // counter-clockwise. State is reset before the event fires, so a handler sees a fresh
        // gesture.
        var sign = Mathf.Sign(progress);
        startDir = eJoyConSnapDirection.NONE;
        currentDir = eJoyConSnapDirection.NONE;
        progress = 0f;

        if (sign > 0)
        {
            if (isRightJoyCon)
            {
                RightJoyConSpinClockwiseEvent.TryInvoke();
            }
            else
            {
                LeftJoyConSpinClockwiseEvent.TryInvoke();
            }
        }
        else
        {
            if (isRightJoyCon)
            {
                RightJoyConSpinCounterClockwiseEvent.TryInvoke();
            }
            else
            {
                LeftJoyConSpinCounterClockwiseEvent.TryInvoke();
            }
        }
    }

    /// <summary>
    /// 判斷是否為順時針
    /// </summary>
    /// <param name="currentDir"></param>
    /// <param name="compare"></param>
    /// <returns></returns>
    private bool IsClockWise(eJoyConSnapDirection currentDir, eJoyConSnapDirection compare)
    {
        // NONE, or any value other than the four directions, falls to default and returns false,
        // so the first move of a gesture is never counted as a step.
        switch (currentDir)
        {
            case eJoyConSnapDirection.UP:
                if (compare == eJoyConSnapDirection.RIGHT)
                {
                    return true;
                }
                break;
            case eJoyConSnapDirection.RIGHT:
                if (compare == eJoyConSnapDirection.DOWN)
                {
                    return true;
                }
                break;
            case eJoyConSnapDirection.DOWN:
                if (compare == eJoyConSnapDirection.LEFT)
                {
                    return true;
                }
                break;
            case eJoyConSnapDirection.LEFT:
                if (compare == eJoyConSnapDirection.UP)
                {
                    return true;
                }
                break;
            default:
                return false;
        }
        return false;
    }

    /// <summary>
    /// 判斷是否為逆時針
    /// </summary>
    /// <param name="currentDir"></param>
    /// <param name="compare"></param>
    /// <returns></returns>
    private bool IsCounterClockWise(eJoyConSnapDirection currentDir, eJoyConSnapDirection compare)
    {
        // Mirror of IsClockWise: a move along UP → LEFT → DOWN → RIGHT → UP counts as a
        // counter-clockwise step.
        switch (currentDir)
        {
            case eJoyConSnapDirection.UP:
                if (compare == eJoyConSnapDirection.LEFT)
                {
                    return true;
                }
                break;
            case eJoyConSnapDirection.RIGHT:
                if (compare == eJoyConSnapDirection.UP)
                {
                    return true;
                }
                break;
            case eJoyConSnapDirection.DOWN:
                if (compare == eJoyConSnapDirection.RIGHT)
                {
                    return true;
                }
                break;
            case eJoyConSnapDirection.LEFT:
                if (compare == eJoyConSnapDirection.DOWN)
                {
                    return true;
                }
                break;
            default:
                return false;
        }
        return false;
    }
}
