using DG.Tweening;
using UnityEngine;

/// <summary>
/// The KO (execution) buttons of the fight HUD. The first button opens when the KO gauge is full
/// (ExecuBtnOpen); with the second-execution item a full gauge can also be banked in the second
/// button (ExecuBtn2ndOpen). The player drags a button onto an enemy (UIDragExecuBtn) to KO it;
/// the drag can be switched off (DisableDragExecuBtn) while enemies attack specially. An open
/// button pulses until its drag starts (ScaleBtn).
/// </summary>
public class UIExecution : MonoBehaviour
{
    public static UIExecution Instance { get; private set; }

    public GameObject btn_Execu;
    public GameObject btn_Execu_2nd;
    public UIDragExecuBtn dragExecuBtnCmp;
    public UIDragExecuBtn dragExecuBtnCmp_2nd;

    [SerializeField]
    private float _pulseScale = 1.1f;
    [SerializeField]
    private float _pulseDuration = 0.3f;

    private Tween _pulseTween;

    /// <summary>
    /// Set while the equipped item gives seeds for each KO.
    /// </summary>
    public bool IsRewardSeeds { get; set; }

    public bool Have1stExecution { get; private set; }

    public bool HaveStoredExecution { get; private set; }

    /// <summary>
    /// Where the buttons' window sits; the window returns here after a drag has shaken it.
    /// </summary>
    public Vector2 OriParentWinPosition { get; private set; }

    private void Awake()
    {
        Instance = this;

        if (dragExecuBtnCmp == null && btn_Execu != null)
        {
            dragExecuBtnCmp = btn_Execu.GetComponent<UIDragExecuBtn>();
        }
        if (dragExecuBtnCmp_2nd == null && btn_Execu_2nd != null)
        {
            dragExecuBtnCmp_2nd = btn_Execu_2nd.GetComponent<UIDragExecuBtn>();
        }

        RectTransform window = GetWindow();
        if (window != null)
        {
            OriParentWinPosition = window.anchoredPosition;
        }
    }

    private void OnDestroy()
    {
        KillPulse();
    }

    public void ExecuBtnOpen(bool open)
    {
        Have1stExecution = open;
        if (btn_Execu != null)
        {
            btn_Execu.SetActive(open);
        }
        ScaleBtn(open);
    }

    public void ExecuBtn2ndOpen(bool open)
    {
        HaveStoredExecution = open;
        if (btn_Execu_2nd != null)
        {
            btn_Execu_2nd.SetActive(open);
        }
    }

    public void EnableDragExecuBtn()
    {
        SetDragEnabled(dragExecuBtnCmp, true);
        SetDragEnabled(dragExecuBtnCmp_2nd, true);
    }

    public void DisableDragExecuBtn()
    {
        SetDragEnabled(dragExecuBtnCmp, false);
        SetDragEnabled(dragExecuBtnCmp_2nd, false);
    }

    /// <summary>
    /// True while either button is being dragged.
    /// </summary>
    public bool IsDragExecuBtn()
    {
        return (dragExecuBtnCmp != null && dragExecuBtnCmp.IsEffectivelyDragging)
            || (dragExecuBtnCmp_2nd != null && dragExecuBtnCmp_2nd.IsEffectivelyDragging);
    }

    /// <summary>
    /// Starts (true) or stops (false) the pulse of the first button.
    /// </summary>
    public void ScaleBtn(bool open)
    {
        KillPulse();
        if (btn_Execu == null)
        {
            return;
        }

        Transform button = btn_Execu.transform;
        button.localScale = Vector3.one;
        if (open)
        {
            _pulseTween = button.DOScale(Vector3.one * _pulseScale, _pulseDuration).SetLoops(-1, LoopType.Yoyo);
        }
    }

    /// <summary>
    /// Shows or hides the buttons' window with its icon.
    /// </summary>
    public void SetActiveExecutionUIandIcon(bool active)
    {
        RectTransform window = GetWindow();
        if (window != null)
        {
            window.gameObject.SetActive(active);
        }
        else if (btn_Execu != null)
        {
            btn_Execu.SetActive(active);
        }
    }

    private RectTransform GetWindow()
    {
        if (btn_Execu == null || btn_Execu.transform.parent == null)
        {
            return null;
        }
        return btn_Execu.transform.parent.GetComponent<RectTransform>();
    }

    private void KillPulse()
    {
        if (_pulseTween != null)
        {
            _pulseTween.Kill();
            _pulseTween = null;
        }
    }

    private static void SetDragEnabled(UIDragExecuBtn drag, bool enable)
    {
        if (drag == null)
        {
            return;
        }
        if (enable)
        {
            drag.DoEnable();
        }
        else
        {
            if (drag.IsEffectivelyDragging)
            {
                drag.EndDragProcess();
            }
            drag.DoDisable();
        }
        drag.enabled = enable;
    }
}
