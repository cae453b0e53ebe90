/*
 * Drives the KO resource bar. It mirrors ChainMgrPhase4's resource count as a fill ratio against
 * MaxResourceValue, tweens the bar image toward that ratio and, once the count reaches the
 * maximum, arms an execution. UpdateResourceBar skips some stages and the last-hit slow motion,
 * sends PlayMaker events by comparing the old and new counts, then calls UpdateResourceValue.
 * UpdateReward runs the same steps without those checks and with a slower tween. With 2nd
 * execution enabled, a full bar may instead be turned into the 2nd execution button and emptied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIKOResource : MonoBehaviour
{
    //UIKOResource program.
    //This program use to control resource bar fill amount up and down.

    //Variable
    //Other Object's access protect.Check other object access this variable.
    //This variable can't write protect because of other object had been access it.
    [SerializeField] public GameObject grp_KOIcon;
    [SerializeField] Image pic_Fill;
    /// <summary>
    /// Count at which the bar is full and an execution becomes available; it also scales the TIA
    /// seed reward.
    /// </summary>
    public int MaxResourceValue = 25;
    /// <summary>
    /// Last count shown on the bar; the new count is compared against it before it is overwritten,
    /// to decide whether to send AddPoint.
    /// </summary>
    public int NowResourceValue;
    public PlayMakerFSM KOPlayMakerFSM;
    public static UIKOResource Instance { get; private set; }
    /// <summary>
    /// NowResourceValue / MaxResourceValue, e.g. 10 / 25 = 0.4; it can pass 1 when the count goes
    /// over the maximum.
    /// </summary>
    float ratio;
    float OpenTime = 1.5f;

    //Tween
    static float TWEEN_BAR_DURATION = 0.05f;
    /// <summary>
    /// Current bar tween, killed before each new one so that two tweens never write fillAmount at
    /// once.
    /// </summary>
    Tween tweenBar;

    int RewardSeeds;

    protected virtual void OnEnable()
    {
        
    }

    protected virtual void OnDisable()
    {
        
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        CheckUILayout();
    }
    //Show UI's changgd view
    public void UpdateResourceBar()
    {
        // StageB stages leave the bar alone, except StageBlocking.
        if (StageDataMgr.Instance.NowStageID.StartsWith("StageB") && StageDataMgr.Instance.NowStageID != "StageBlocking")
            return;

        // The listed tutorial and test stages are skipped as well; StageTut1-3 variants are
        // skipped except StageTut1-3_2.
        if (StageDataMgr.Instance.NowStageID == "StageT001" ||
        StageDataMgr.Instance.NowStageID == "StageT002" ||
        StageDataMgr.Instance.NowStageID == "StageT003" ||
        StageDataMgr.Instance.NowStageID == "StageT004" ||
        StageDataMgr.Instance.NowStageID == "StageF102" ||
        StageDataMgr.Instance.NowStageID.StartsWith("StageTut1-1") ||
        (StageDataMgr.Instance.NowStageID.StartsWith("StageTut1-3") &&
         StageDataMgr.Instance.NowStageID != "StageTut1-3_2") ||
        StageDataMgr.Instance.NowStageID == "StageTut2-1_1"
        )
            return;

        if (PlayerCtrlPhase4.Instance.IsDoingLastHitSlowMotion) return;

        // This compares against the old value on purpose: UpdateResourceValue refreshes
        // NowResourceValue afterwards, and once it matches the new count AddPoint could never
        // fire.
        if(ChainMgrPhase4.Instance.NowResourceCount > NowResourceValue)
        {
            if(KOPlayMakerFSM != null)KOPlayMakerFSM.SendEvent("AddPoint");
        }

        if(ChainMgrPhase4.Instance.NowResourceCount == 0)
        {
            if(KOPlayMakerFSM != null)KOPlayMakerFSM.SendEvent("ToReset");
        }
        
        UpdateResourceValue();
    }

    public void UpdateResourceValue()
    {
        NowResourceValue = ChainMgrPhase4.Instance.NowResourceCount;
        // The float casts avoid integer division, which would give 0 for any count below the
        // maximum.
        ratio = (float)NowResourceValue / (float)MaxResourceValue;
        UpdateFillAmount();

        if (ChainMgrPhase4.Instance.NowResourceCount >= MaxResourceValue)
        {
            PrototypePhase4Manager.Instance.CanExecution = true;

            // With 2nd execution enabled, a full bar may become a stored execution instead of
            // opening the normal button.
            if(PlayerCtrlPhase4.Instance.Enable2ndExecution)
            {
                CheckStoredExecutionProcess();
            }
            else
            {
                UIExecution.Instance.ExecuBtnOpen(true);

                if(KOPlayMakerFSM != null)KOPlayMakerFSM.SendEvent("ToKOactive");
            }

            if(PrototypePhase4Manager.ExecutionResouceFullEvent != null)
            {
                PrototypePhase4Manager.ExecutionResouceFullEvent.Invoke();
            }
        }
    }

    /// <summary>
    /// Runs only with 2nd execution enabled and a full bar. If nothing is stored, the bar opens the
    /// 2nd execution button, the count is cleared, the bar tweens to 0 and the FSM resets; a
    /// pending 1st execution also has its button closed. If an execution is already stored, the bar
    /// stays full and the normal button opens.
    /// </summary>
    void CheckStoredExecutionProcess()
    {
        if(!UIExecution.Instance.HaveStoredExecution && !UIExecution.Instance.Have1stExecution)
        {
            UIExecution.Instance.ExecuBtn2ndOpen(true);

            ChainMgrPhase4.Instance.ClearResourceCount();
            NowResourceValue = 0;
            ratio = 0;
            UpdateFillAmount();

            if(KOPlayMakerFSM != null)KOPlayMakerFSM.SendEvent("ToReset");
        }
        else if(!UIExecution.Instance.HaveStoredExecution && UIExecution.Instance.Have1stExecution)
        {
            UIExecution.Instance.ExecuBtn2ndOpen(true);

            ChainMgrPhase4.Instance.ClearResourceCount();
            NowResourceValue = 0;
            ratio = 0;
            UpdateFillAmount();

            if(KOPlayMakerFSM != null)KOPlayMakerFSM.SendEvent("ToReset");

            UIExecution.Instance.ExecuBtnOpen(false);
        }
        else
        {
            UIExecution.Instance.ExecuBtnOpen(true);

            if(KOPlayMakerFSM != null)KOPlayMakerFSM.SendEvent("ToKOactive");
        }
    }
    /// <summary>
    /// With tweening false the fill is set at once and clamped to 0..1; otherwise it tweens from
    /// the current fillAmount to ratio over 0.05 s.
    /// </summary>
    void UpdateFillAmount(bool tweening = true)
    {
        if (!tweening)
        {
            pic_Fill.fillAmount = Mathf.Clamp01(ratio);
            return;
        }

        tweenBar.Kill();
        tweenBar = DOTween.To(() => pic_Fill.fillAmount, value => pic_Fill.fillAmount = value, ratio, TWEEN_BAR_DURATION);
    }

    /// <summary>
    /// Empties the resource after an execution button is used. ToReset is sent again after
    /// UpdateResourceBar because that call returns early in skipped stages and during slow motion.
    /// </summary>
    public void RunOutResourceByExecution(GameObject Icon)
    {
        if(PlayerCtrlPhase4.Instance.Enable2ndExecution && Icon == UIExecution.Instance.btn_Execu_2nd)
        {
            return;
        }

        ChainMgrPhase4.Instance.ClearResourceCount();

        UpdateResourceBar();
        
        if(KOPlayMakerFSM != null)KOPlayMakerFSM.SendEvent("ToReset");
    }

    public void OpenTIARewardEffect()
    {
        if(PlayerCtrlPhase4.Instance.ShortenTIASequence)return;

        PrototypePhase4Manager.Instance.CreateSeedExplosion(eLocatorType.POSITION_A);
        
        // The reward scales with the TIA result: with MaxResourceValue 25 and a ratio of 0.5, 25 *
        // 0.5 = 12.5 truncates to 12.
        float SeedPercent = (TimedInputAttackManager.Get().TIADegreePoint / TimedInputAttackManager.Get().TIADegreeCount);
        int seedCount = (int)(UIKOResource.Instance.MaxResourceValue * SeedPercent);
        seedCount = Mathf.Clamp(seedCount, 0, int.MaxValue);

        ChainMgrPhase4.Instance.AddResourceCount(seedCount);
        // UpdateReward shows the gain with a one-second fill tween and ignores the stage filter.
        UIKOResource.Instance.UpdateReward();

        this.SetDelayCall(OpenTime, CloseOpenRewardEffect);

        // This must be set before the coroutine starts, because AddSeeds reads it as its loop
        // count.
        RewardSeeds = 5;
        
        // The coroutine is started by name, so renaming AddSeeds breaks this call without a
        // compile error.
        StartCoroutine("AddSeeds");

        // The achievement defaults to ACHIEVE04; World002 and World003 replace it with ACHIEVE05
        // and ACHIEVE06.
        string currentID = "ACHIEVE04";
        //科技波 Achievement
        currentID = StageDataMgr.Instance.GetWorldIDByStageID() == "World002" ? "ACHIEVE05" : currentID;
        //農村波 Achievement
        currentID = StageDataMgr.Instance.GetWorldIDByStageID() == "World003" ? "ACHIEVE06" : currentID;

        AchievementDataMgr.Instance.SetAchievementDataValue(currentID, 5);
    }

    IEnumerator AddSeeds()
    {
        // Adds one seed and then waits 0.1 s, so five seeds land at about 0, 0.1, 0.2, 0.3 and 0.4
        // s.
        for (int i = 0; i < RewardSeeds; i++)
        {
            UICollectedSeed.Get().Plus(1);
            yield return new WaitForSeconds(0.1f);
        }
    }

    void CloseOpenRewardEffect()
    {

    }
    /// <summary>
    /// Unlike UpdateResourceValue, this does not invoke ExecutionResouceFullEvent.
    /// </summary>
    public void UpdateReward()
    {
        if(ChainMgrPhase4.Instance.NowResourceCount > NowResourceValue)
        {
            if(KOPlayMakerFSM != null)KOPlayMakerFSM.SendEvent("AddPoint");
        }

        if(ChainMgrPhase4.Instance.NowResourceCount == 0)
        {
            if(KOPlayMakerFSM != null)KOPlayMakerFSM.SendEvent("ToReset");
        }
        
        NowResourceValue = ChainMgrPhase4.Instance.NowResourceCount;
        ratio = (float)NowResourceValue / (float)MaxResourceValue;

        tweenBar.Kill();
        tweenBar = DOTween.To(() => pic_Fill.fillAmount, value => pic_Fill.fillAmount = value, ratio, 1f);

        if (ChainMgrPhase4.Instance.NowResourceCount >= MaxResourceValue)
        {
            PrototypePhase4Manager.Instance.CanExecution = true;

            if(PlayerCtrlPhase4.Instance.Enable2ndExecution)
            {
                CheckStoredExecutionProcess();
            }
            else
            {
                UIExecution.Instance.ExecuBtnOpen(true);

                if(KOPlayMakerFSM != null)KOPlayMakerFSM.SendEvent("ToKOactive");
            }
        }
    }

    /// <summary>
    /// Raises the KO icon group by 125 on 4:3 and by 25 on 16:10; other resolutions keep their
    /// layout. The offset is added to the current position, so a second call would move the group
    /// again.
    /// </summary>
    void CheckUILayout()
    {
        if (!HamsterdamParameter.Instance.UsingParam.EnablePartialUIPositionChange)
            return;

        switch (UIResolutionMgr.Instance.NowResolution)
        {
            case eResolutionType.eRESOLUTION_4X3:
                var rectTransformInstance1 = grp_KOIcon.gameObject.transform as RectTransform;
    
                //position y
                var posInstance1 = rectTransformInstance1.anchoredPosition;
                rectTransformInstance1.anchoredPosition = new Vector2(posInstance1.x, posInstance1.y + 125f);
                break;
            case eResolutionType.eRESOLUTION_16X10:
                var rectTransformInstance2 = grp_KOIcon.gameObject.transform as RectTransform;
    
                //position y
                var posInstance2 = rectTransformInstance2.anchoredPosition;
                rectTransformInstance2.anchoredPosition = new Vector2(posInstance2.x, posInstance2.y + 25f);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
