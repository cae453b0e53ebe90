/*
 * Shows a pulsing stop sign while the Jailer is off-screen. Activate shows the root and starts an
 * endless yoyo tween on the image alpha, and Deactivate hides the root and kills that tween. Awake
 * registers the instance, creates a dummy tween and starts hidden. Get finds the instance lazily.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Jailer 出畫面外時會出現的停止符號.
/// </summary>
public class UIJailerOutOfScreenAlarm : MonoBehaviour
{
    static private UIJailerOutOfScreenAlarm ms_Instance;

    public void Activate()
    {
        rtRoot.gameObject.SetActive(true);

        // The alpha goes from its current value to 0.5 over 0.5 s and back, repeating forever (-1
        // loops).
        tween = DOTween.To(() => mainImg.color.a, (value) => mainImg.SetAlpha(value), 0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void Deactivate()
    {
        rtRoot.gameObject.SetActive(false);

        // The tween is stopped here because its loop is infinite.
        tween.Kill();
    }

    public bool IsActivate()
    {
        bool value = true;
        return rtRoot.gameObject.activeSelf == value;
    }

    static public UIJailerOutOfScreenAlarm Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<UIJailerOutOfScreenAlarm>();
        }
        return ms_Instance;
    }

    #region Private
    /// <summary>
    /// These items let Activate and Deactivate be run from the inspector's context menu on this
    /// field.
    /// </summary>
    [ContextMenuItem("Debug_Activate", "Activate")]
    [ContextMenuItem("Debug_Deactivate", "Deactivate")]
    [SerializeField]
    private RectTransform rtRoot;
    [SerializeField]
    private Image mainImg;

    private Tween tween;

    void Awake()
    {
        ms_Instance = this;

        // A dummy tween is created first so the Deactivate call below has a tween to kill.
        tween = HamsterdamExtensions.CreateDummyTween();

        this.Deactivate();
    }

    void OnDestroy()
    {
        ms_Instance = null;
    }
    #endregion
}
