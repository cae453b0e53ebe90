/*
 * Shakes the main camera's local position with a DOTween tween, started through the static Shake
 * method. Awake stores the component as the static Instance and sets a placeholder tween, so Shake
 * relies on an instance having woken first. Each call puts the main camera back at zero local
 * offset and rotation, completes any running shake, then starts a new one.
 */
using UnityEngine;
using DG.Tweening;

public class CameraShakeEffect : MonoBehaviour
{
    [SerializeField]
    private float _shakeDecay = 0.002f;

    [SerializeField]
    private float _shakeIntensity = 0.3f;

    [SerializeField]
    private float _rotationIntensity = 0.05f;

    [SerializeField]
    private float _shakeMoveOffset = 3f;

    [SerializeField]
    private int _shakeDirection = -1;

    private static CameraShakeEffect Instance;

    private Tween _shakeTween;
    private Vector3 _originPosition;
    private Quaternion _originRotation;

    private float _curShakeIntensity = 0;

    /// <summary>
    /// This context menu entry runs Test_Shake from the inspector.
    /// </summary>
    [ContextMenuItem("Test_Shake" ,"Test_Shake")]
    [Tooltip("Scale the decay value")]
    [SerializeField]
    private float DECAY_SCALE = 1.5f;

    #region Unity Function

    void Awake()
    {
        Instance = this;
        _curShakeIntensity = 0f;
        _originPosition = transform.localPosition;
        _originRotation = transform.localRotation;
        _shakeTween = EllerelExtensions.CreateDummyTween();
    }

    void OnGUI()
    {
    }

    #endregion

    #region Shake Camera

    private void Test_Shake()
    {
        Shake(1f, 1.0f/100, 180);
    }

    public static void Shake(float intensity, float decay, int degree)
    {
        Camera mainCamera = Camera.main;
        if(mainCamera == null)
        {
            return;
        }

        Transform camera = mainCamera.transform;
        
        if(camera == null)
        {
            return;
        }

        // For example, 540 becomes 180, and a negative degree stays negative, so -90 remains -90.
        int adjustedDegree = degree % 360;
        Quaternion rotationKick = Quaternion.AngleAxis(adjustedDegree, camera.right);
        Vector3 posKick = rotationKick * camera.up;

        posKick.z = 0;
        // Only the direction survives the Normalize that follows, so the final length is intensity
        // times 1.5: 1.5 units for intensity 1.
        posKick = posKick.normalized * intensity * 6.5f;
        posKick.Normalize();
        posKick *= intensity * 1.5f;
        
        // Duration is intensity/decay frames at this frame's delta time: Test_Shake gives 1/0.01 =
        // 100, about 1.6 s at 0.016 s per frame. The same ratio, rounded, becomes the vibrato
        // below.
        float duration = intensity / decay * Time.deltaTime;

        camera.localPosition = Vector3.zero;
        camera.localRotation = Quaternion.identity;

        // Kill(true) completes the old shake, so it stops writing the position before the new
        // tween takes over.
        Instance._shakeTween.Kill(true);
        // SetUpdate(true) makes the tween ignore Time.timeScale, so the shake still plays while
        // time is scaled or paused.
        Instance._shakeTween = DOTween.Shake(() => { return camera.localPosition; },(x) => camera.localPosition = x, duration, posKick, Mathf.RoundToInt(intensity / decay), 90f, true).SetUpdate(true);
    }


    #endregion
}
