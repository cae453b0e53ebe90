/*
 * Shows boss-fight tutorial hints on two panels: grp_Runner, shared by the runner, mini boss 1 and
 * boss 2 phase 2 hints, and grp_MiniBoss3. Each Open method checks GlobalManager for a connected
 * controller, then fills either the controller subgroup (stick and button animators plus localized
 * labels) or the touch subgroup; the matching Close hides the panel. The controller MiniBoss3 hint
 * starts a ChangeStickDir loop through SetDelayCall that reschedules itself to cycle the stick
 * direction. The loop stops when the panel is inactive, and it is cancelled on close, disable and
 * destroy.
 */
using UnityEngine;
using UnityEngine.Events;
using Ellerel;

public class UITutorialOtherStage : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the last instance to wake replaces any earlier one.
    /// </summary>
    public static UITutorialOtherStage Instance { get; private set; }

    //第四關
    [SerializeField]
    private GameObject grp_Runner;
    [SerializeField]
    private GameObject grp_RunnerController;
    [SerializeField]
    private Animator _controllerAnimator_Runner1;
    [SerializeField]
    private Animator _controllerBtnAnimator_Runner1;
    [SerializeField]
    private TMPro.TextMeshProUGUI lab_Text_Runner1;
    [SerializeField]
    private Animator _controllerAnimator_Runner2;
    [SerializeField]
    private Animator _controllerBtnAnimator_Runner2;
    [SerializeField]
    private TMPro.TextMeshProUGUI lab_Text_Runner2;
    [SerializeField]
    private Animator _controllerAnimator_Stick1;
    [SerializeField]
    private Animator _controllerBtnAnimator_Stick1;
    [SerializeField]
    private Animator _controllerAnimator_Stick2;
    [SerializeField]
    private Animator _controllerBtnAnimator_Stick2;

    [SerializeField]
    private GameObject grp_RunnerTouch;
    [SerializeField]
    private GameObject _touchSwipeUp;
    [SerializeField]
    private GameObject _touchSwipeDown;
    [SerializeField]
    private GameObject _touchSwipeLeft;
    [SerializeField]
    private GameObject _touchSwipeRight;
    [SerializeField]
    private TMPro.TextMeshProUGUI lab_Text_RunnerTouch1;
    [SerializeField]
    private TMPro.TextMeshProUGUI lab_Text_RunnerTouch2;

    //第八關
    [SerializeField]
    private GameObject grp_MiniBoss3;
    [SerializeField]
    private GameObject grp_MiniBoss3Controller;
    [SerializeField]
    private Animator _controllerAnimator_MiniBoss3;
    [SerializeField]
    private Animator _controllerAnimator_MiniBoss3_2;
    [SerializeField]
    private TMPro.TextMeshProUGUI lab_Text_MiniBoss3;
    [SerializeField]
    private TMPro.TextMeshProUGUI lab_Text_MiniBoss3_2;

    [SerializeField]
    private GameObject grp_MiniBoss3Touch;
    [SerializeField]
    private TMPro.TextMeshProUGUI lab_Text_MiniBoss3Touch1;
    [SerializeField]
    private TMPro.TextMeshProUGUI lab_Text_MiniBoss3Touch2;

    /// <summary>
    /// Index into the four stick directions used by ChangeStickDir. It persists across opens, so a
    /// reopened hint continues the cycle from where it stopped.
    /// </summary>
    private int DirIdx;
    private void Awake()
    {
        Instance = this;
    }

    protected virtual void OnEnable()
    {
       
    }

    protected virtual void OnDisable()
    {
        // Cancels any pending ChangeStickDir call so the direction loop does not continue past the
        // component being disabled.
        this.RemoveDelayCall(this.ChangeStickDir);
    }

    protected virtual void OnDestroy()
    {
        // Same cancellation on destroy, so no delayed call targets a destroyed component.
        this.RemoveDelayCall(this.ChangeStickDir);
    }

    void Start()
    {
       
    }

    /// <summary>
    /// BOSS1（東陸藩王）
    /// </summary>
    public void OpenRunnerTutorialHint()
    {
        // Each branch shows its own group and hides the other one.
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            grp_Runner.SetActive(true);
            grp_RunnerController.SetActive(true);
            grp_RunnerTouch.SetActive(false);
            // Each controller label pairs with one stick bool (L_Up, then L_Down) and a SingleTap
            // on its button animator.
            _controllerAnimator_Runner1.SetBool("L_Up", true);
            _controllerBtnAnimator_Runner1.SetBool("SingleTap", true);
            lab_Text_Runner1.text = StringDataMgr.Instance.GetString("Str_BossTut_01");
            _controllerAnimator_Runner2.SetBool("L_Down", true);
            _controllerBtnAnimator_Runner2.SetBool("SingleTap", true);
            lab_Text_Runner2.text = StringDataMgr.Instance.GetString("Str_BossTut_02");
        }
        else
        {
            grp_Runner.SetActive(true);
            grp_RunnerController.SetActive(false);
            grp_RunnerTouch.SetActive(true);
            lab_Text_RunnerTouch1.text = StringDataMgr.Instance.GetString("Str_BossTut_01");
            lab_Text_RunnerTouch2.text = StringDataMgr.Instance.GetString("Str_BossTut_02");
            // Only the up and down swipe objects are switched on; the left and right ones keep
            // whatever state an earlier hint left them in.
            _touchSwipeUp.SetActive(true);
            _touchSwipeDown.SetActive(true);
        }
    }
    public void CloseRunnerTutorialHint()
    {
        // Hides only the panel root. Animator bools and swipe objects stay set and carry into the
        // next Open that reuses them.
        grp_Runner.SetActive(false);
    }

    /// <summary>
    /// 中型BOSS1（沙蟲）
    /// </summary>
    public void OpenMiniBoss1TutorialHint()
    {
        // Same body as OpenBoss2Phase2TutorialHint: a left/right hint on the shared runner panel
        // using strings 03 and 04. Unlike the runner hint, the button animators get no SingleTap.
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            grp_Runner.SetActive(true);
            grp_RunnerController.SetActive(true);
            grp_RunnerTouch.SetActive(false);
            _controllerAnimator_Runner1.SetBool("L_Left", true);
            lab_Text_Runner1.text = StringDataMgr.Instance.GetString("Str_BossTut_03");
            _controllerAnimator_Runner2.SetBool("L_Right", true);
            lab_Text_Runner2.text = StringDataMgr.Instance.GetString("Str_BossTut_04");
        }
        else
        {
            grp_Runner.SetActive(true);
            grp_RunnerController.SetActive(false);
            grp_RunnerTouch.SetActive(true);
            lab_Text_RunnerTouch1.text = StringDataMgr.Instance.GetString("Str_BossTut_03");
            lab_Text_RunnerTouch2.text = StringDataMgr.Instance.GetString("Str_BossTut_04");
            _touchSwipeLeft.SetActive(true);
            _touchSwipeRight.SetActive(true);
        }
        
    }
    public void CloseMiniboss1TutorialHint()
    {
        grp_Runner.SetActive(false);
    }

    /// <summary>
    /// BOSS2 第二階段（九尾大狐）
    /// </summary>
    public void OpenBoss2Phase2TutorialHint()
    {
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            grp_Runner.SetActive(true);
            grp_RunnerController.SetActive(true);
            grp_RunnerTouch.SetActive(false);
            _controllerAnimator_Runner1.SetBool("L_Left", true);
            lab_Text_Runner1.text = StringDataMgr.Instance.GetString("Str_BossTut_03");
            _controllerAnimator_Runner2.SetBool("L_Right", true);
            lab_Text_Runner2.text = StringDataMgr.Instance.GetString("Str_BossTut_04");
        }
        else
        {
            grp_Runner.SetActive(true);
            grp_RunnerController.SetActive(false);
            grp_RunnerTouch.SetActive(true);
            lab_Text_RunnerTouch1.text = StringDataMgr.Instance.GetString("Str_BossTut_03");
            lab_Text_RunnerTouch2.text = StringDataMgr.Instance.GetString("Str_BossTut_04");
            _touchSwipeLeft.SetActive(true);
            _touchSwipeRight.SetActive(true);
        }
    }
    public void CloseBoss2Phase2TutorialHint()
    {
        grp_Runner.SetActive(false);
    }

    /// <summary>
    /// 中型BOSS3（雷銅蛇）
    /// </summary>
    public void OpenMiniBoss3TutorialHint()
    {
        //右搖桿方向的時候
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            grp_MiniBoss3.SetActive(true);
            grp_MiniBoss3Controller.SetActive(true);
            grp_MiniBoss3Touch.SetActive(false);
            _controllerAnimator_MiniBoss3.SetBool("L_Left", true);
            // Both controller labels show strings 05 and 06 joined by a slash, while the touch
            // labels below use 07 and 08 separately.
            lab_Text_MiniBoss3.text = StringDataMgr.Instance.GetString("Str_BossTut_05") + "/" + StringDataMgr.Instance.GetString("Str_BossTut_06");
            // The second animator uses the R_ prefixed bools, mirroring the L_ set on the first.
            _controllerAnimator_MiniBoss3_2.SetBool("R_Left", true);
            lab_Text_MiniBoss3_2.text = StringDataMgr.Instance.GetString("Str_BossTut_05") + "/" + StringDataMgr.Instance.GetString("Str_BossTut_06");
            // Starts the direction loop after a 1.0 delay. Each step moves both sticks to the
            // direction at the next DirIdx.
            this.SetDelayCall(1.0f, this.ChangeStickDir, 0, false);
        }
        else
        {
            grp_MiniBoss3.SetActive(true);
            grp_MiniBoss3Controller.SetActive(false);
            grp_MiniBoss3Touch.SetActive(true);
            lab_Text_MiniBoss3Touch1.text = StringDataMgr.Instance.GetString("Str_BossTut_07");
            lab_Text_MiniBoss3Touch2.text = StringDataMgr.Instance.GetString("Str_BossTut_08");
        }
    }

    void ChangeStickDir()
    {
        //MiniBoss3為例子
        if (grp_MiniBoss3.activeSelf)
        {
            string[] dir = { "L_Left", "L_Right", "L_Up", "L_Down" };
            string[] dir2 = { "R_Left", "R_Right", "R_Up", "R_Down" };
            // Clears all four bools on both animators so that only one direction is set at a time.
            for (int i = 0; i < dir.Length; i++)
            {
                _controllerAnimator_MiniBoss3.SetBool(dir[i], false);
                _controllerAnimator_MiniBoss3_2.SetBool(dir2[i], false);
            }
            // Advances and wraps: from DirIdx 0 the next call shows Right, then Up, then Down, and
            // at 4 it wraps back to 0, Left.
            DirIdx++;
            if (DirIdx >= dir.Length) DirIdx = 0;
            _controllerAnimator_MiniBoss3.SetBool(dir[DirIdx], true);
            _controllerAnimator_MiniBoss3_2.SetBool(dir2[DirIdx], true);
            // Reschedules itself every 1.0; this is the loop that Close, OnDisable and OnDestroy
            // cancel.
            this.SetDelayCall(1.0f, this.ChangeStickDir, 0, false);
        }
    }
    public void CloseMiniBoss3TutorialHint()
    {
        // Cancels the pending step before hiding, rather than waiting for the activeSelf check to
        // end the loop on its next tick.
        this.RemoveDelayCall(this.ChangeStickDir);
        grp_MiniBoss3.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
