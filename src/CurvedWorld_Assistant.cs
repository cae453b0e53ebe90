/*
 * Exposes one scene-wide curved-world controller through static calls, so other code can check
 * whether it is available, set the camera field of view, move or animate the bend pivot, toggle
 * bending and apply bend parameters. Awake stores the instance and its controller. Until that
 * happens, or when there is no controller, the static calls fall back or do nothing. Animated
 * pivot changes share one tween and a hidden helper transform.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;
using DG.Tweening;
using Ellerel.Parameter.CustomStructure;

public class CurvedWorld_Assistant : MonoBehaviour
{
    /// <summary>
    /// Whichever instance runs Awake last is the one every static method uses.
    /// </summary>
    static CurvedWorld_Assistant Instance;
    // Eagle Eyes script  - https://assetstore.unity.com/packages/tools/camera/eagle-eyes-camera-fov-dynamic-change-supports-curved-world-163917
    CurvedWorld_EagleEye eaglyEye;
    CurvedWorld_Controller controller;
    Tween tween;
    Transform fakePivot;

    void Awake()
    {
        Instance = this;
        // Starts with a dummy tween so the field is never null when SetPivot kills it.
        tween = EllerelExtensions.CreateDummyTween();
        controller = GetComponent<CurvedWorld_Controller>();
        eaglyEye = Camera.main.GetComponent<CurvedWorld_EagleEye>();
        var fakePivotGameObject = new GameObject("Fake CurvedWorld Pivot");
        // The helper object is hidden and never saved, so it stays out of the hierarchy and the
        // scene file.
        fakePivotGameObject.hideFlags = HideFlags.HideAndDontSave;
        fakePivot = fakePivotGameObject.transform;
        controller.enabled = true;
    }

    public static bool IsCurvedWorldEnabled()
    {
        var bResult = false;
        if (Instance == null)
        {
            return bResult;
        }

        bResult = Instance.controller != null;
        return bResult;
    }

    public static void SetEagleEyeFOV(float value)
    {
        // Without an active assistant, the EagleEye component is looked up on the main camera on
        // every call. Otherwise the copy cached in Awake is used. Either way, the camera's own
        // field of view is the fallback.
        if (IsCurvedWorldEnabled() == false)
        {
            var eye = Camera.main.GetComponent<CurvedWorld_EagleEye>();
            if (eye != null)
                eye.fieldOfView = value;
            else
                Camera.main.fieldOfView = value;
            return;
        }

        if (Instance.eaglyEye != null)
            Instance.eaglyEye.fieldOfView = value;
        else
            Camera.main.fieldOfView = value;
    }

    public static void SetPivot(Transform pivot)
    {
        if (IsCurvedWorldEnabled() == false)
            return;

        Instance.controller.pivotPoint = pivot;
    }

    public static void SetPivot(Transform pivot, float duration)
    {
        if (IsCurvedWorldEnabled() == false)
            return;

        // Stops any earlier pivot animation, so two tweens never move the helper at once.
        Instance.tween.Kill();
        var currentPivot = Instance.controller.pivotPoint;
        // With no pivot set, the animation starts from the main camera's position.
        currentPivot = currentPivot == null ? Camera.main.transform : currentPivot;

        var fakePivot = Instance.fakePivot;
        fakePivot.position = currentPivot.position;
        // The controller follows the helper while it slides to the target position captured at
        // this moment. On completion the real pivot takes over, so later movement of the target is
        // tracked again.
        Instance.controller.pivotPoint = fakePivot;
        Instance.tween = DOTween.To(() => fakePivot.position, value =>
        {
            fakePivot.position = value;
        }, pivot.position, duration)
        .OnComplete(() =>
        {
            Instance.controller.pivotPoint = pivot;
        });
    }

    public static void SetEnable(bool enable)
    {
        if (IsCurvedWorldEnabled() == false)
            return;

        Instance.controller.enabled = enable;
    }

    public static void SetParams(CurvedWorldParam param)
    {
        if (Instance == null || Instance.controller == null)
            return;

        Instance.controller._V_CW_Bend_X = param.XAxisBendSize;
        Instance.controller._V_CW_Bias_X = param.XBias;
        Instance.controller._V_CW_Bend_Z = param.ZAxisBendSize;
        Instance.controller._V_CW_Bias_Z = param.ZBias;
    }
}
