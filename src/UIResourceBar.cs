/*
 * Shows a resource count held by ChainMgrPhase4 as a fill bar and a number, and when the count
 * reaches MaxResourceValue it sets PrototypePhase4Manager's CanExecution and opens the execution
 * button. UsePushAndCounter and RunOutResourceByExecution spend the resource by clearing the count
 * and redrawing the bar. The class also drives the PnC button: Start records its home position and
 * drag component, PnCBtnOpen snaps it back there, and a self-restarting coroutine pulses its
 * window. DoSuperCounter returns every enemy to idle and points the player's animation at one
 * chosen enemy, while OpenTIARewardEffect grants resource and seeds in proportion to the TIA
 * score.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIResourceBar : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake replaces any earlier one; DoPushAndCounter
    /// and OpenTIARewardEffect call through it rather than through this.
    /// </summary>
    public static UIResourceBar Instance { get; private set; }

    [SerializeField]
    public GameObject win_PowerBar;

    [SerializeField]
    private Image pic_Fill;
    [SerializeField]
    private RectTransform[] pic_LightStar;
    [SerializeField]
    private RectTransform[] pic_EmptyStar;
    [SerializeField]
    private Text txt_Combo;

    //機制按鈕
    [SerializeField]
    private GameObject btn_Bar;                 //按了打開拖移按鈕
    [SerializeField]
    private GameObject btn_EnemyInA;            //破防按鈕

    [SerializeField]
    public GameObject win_PnC;                  //推刀開出來的window
    [SerializeField]
    public GameObject btn_PnC;
    [SerializeField]
    public UIDragPnCBtn dragPnCBtnCmp;
    /// <summary>
    /// Recorded in Start from btn_PnC's local position; PnCBtnOpen moves the button back to it on
    /// every open and close.
    /// </summary>
    public Vector3 OriPosition;
    [SerializeField]
    public GameObject btn_Super;

    /// <summary>
    /// Cached copy of ChainMgrPhase4.Instance.NowResourceCount, refreshed by UpdateResourceBar and
    /// UpdateReward.
    /// </summary>
    int NowResourceValue;

    /// <summary>
    /// Full-bar count: reaching it unlocks execution, and it also scales the TIA reward, e.g. 25
    /// with a score ratio of 0.4 adds 10.
    /// </summary>
    public int MaxResourceValue = 25;
    [SerializeField]
    public GameObject RewardEffect;

    /// <summary>
    /// Seconds the reward effect stays up; OpenTIARewardEffect passes it to SetDelayCall together
    /// with CloseOpenRewardEffect.
    /// </summary>
    float OpenTime = 1.5f;

    /// <summary>
    /// Target fill fraction; it is not clamped here, so a count above the maximum gives a value
    /// above 1, and only the non-tweened path in UpdateFillAmount clamps it.
    /// </summary>
    float ratio = 0;

    protected virtual void OnEnable()
    {
        // Anonymous lambdas can't be removed one at a time, so OnDisable clears every runtime
        // listener; each enable then adds exactly one fresh listener per button instead of
        // stacking them.
        btn_Bar.GetComponent<Button>().onClick.AddListener(() => ClickBar(btn_Bar));
        btn_Super.GetComponent<Button>().onClick.AddListener(() => ClickBar(btn_Super));
    }

    protected virtual void OnDisable()
    {
        btn_Bar.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Super.GetComponent<Button>().onClick.RemoveAllListeners();
    }

	private void Awake()
	{
        Instance = this;
    }

	// Use this for initialization
	void Start()
    {
        // Overwrites any serialized reference, so btn_PnC must carry a UIDragPnCBtn before the
        // drag, PnC or push-and-counter methods are used.
        dragPnCBtnCmp = btn_PnC.GetComponent<UIDragPnCBtn>();

        OriPosition = btn_PnC.GetComponent<RectTransform>().localPosition;
    }




    /// <summary>
    /// Bar tween length for ordinary updates; UpdateReward uses a 1-second tween instead.
    /// </summary>
    static float TWEEN_BAR_DURATION = 0.05f;
    DG.Tweening.Tween tweenBar;
    public void UpdateResourceBar()
    {
        NowResourceValue = ChainMgrPhase4.Instance.NowResourceCount;
        txt_Combo.text = NowResourceValue.ToString();
        // Example: a count of 10 with the maximum at 25 gives a ratio of 0.4 and the text "10".
        ratio = (float)NowResourceValue / (float)MaxResourceValue;
        UpdateFillAmount(true);

        // Only ever unlocks; locking again is left to UsePushAndCounter.
        if (ChainMgrPhase4.Instance.NowResourceCount >= MaxResourceValue)
        {
            PrototypePhase4Manager.Instance.CanExecution = true;
            UIExecution.Instance.ExecuBtnOpen(true);
        }
    }

    private void UpdateFillAmount(bool tweening = true)
    {
        if (!tweening)
        {
            pic_Fill.fillAmount = Mathf.Clamp01(this.ratio);
            return;
        }

        // Kills the previous tween so two tweens don't fight over fillAmount; the new one starts
        // from whatever fill is currently shown.
        if (this.tweenBar != null)
        {
            this.tweenBar.Kill();
        }

        this.tweenBar = DG.Tweening.DOTween.To(
            () =>
            {
                return pic_Fill.fillAmount;
            },
            (value) =>
            {
                pic_Fill.fillAmount = value;
            },
            ratio,
            TWEEN_BAR_DURATION
        );
    }



    /// <summary>
    /// The count is cleared first so UpdateResourceBar reads zero and empties the bar, and only
    /// then are the execution flag and button turned off.
    /// </summary>
    public void UsePushAndCounter()
    {
        ChainMgrPhase4.Instance.ClearResourceCount();
        UpdateResourceBar();
        PrototypePhase4Manager.Instance.CanExecution = false;

        UIExecution.Instance.ExecuBtnOpen(false);
    }






    /// <summary>
    /// Empties the bar but leaves CanExecution and the execution button as they are.
    /// </summary>
    public void RunOutResourceByExecution()
    {
        ChainMgrPhase4.Instance.ClearResourceCount();
        UpdateResourceBar();
    }

    public void EnableDragPCBtn()
    {
        dragPnCBtnCmp.enabled = true;
    }


    public void DisableDragPnCBtn()
    {
        // BackToOriPos is called with 0 while the component is still enabled.
        dragPnCBtnCmp.BackToOriPos(0);
        dragPnCBtnCmp.enabled = false;
    }

    public void ScalePnCBtn(bool open)
    {
        if (open)
        {
            // Stopping before starting keeps at most one pulse loop alive; StopCoroutine by name
            // also ends the copies that ScaleShow restarts itself.
            StopCoroutine("ScaleShow");
            StartCoroutine("ScaleShow");
        }
        else
        {
            StopCoroutine("ScaleShow");
            // Resets the scale so a stop in mid-pulse doesn't leave the window at 1.1.
            win_PnC.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// One cycle is two quick bumps, a 1.5 s rest, two more bumps with z at 1.1, and another rest:
    /// 3.6 s in all, after which it restarts itself by name, so it runs until ScalePnCBtn stops it.
    /// </summary>
    System.Collections.IEnumerator ScaleShow()
    {
        win_PnC.transform.localScale = new Vector3(1.1f, 1.1f, 1.01f);
        yield return new WaitForSeconds(0.1f);

        win_PnC.transform.localScale = new Vector3(1, 1, 1);
        yield return new WaitForSeconds(0.1f);

        win_PnC.transform.localScale = new Vector3(1.1f, 1.1f, 1.01f);
        yield return new WaitForSeconds(0.1f);

        win_PnC.transform.localScale = new Vector3(1, 1, 1);
        yield return new WaitForSeconds(1.5f);

        win_PnC.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        yield return new WaitForSeconds(0.1f);

        win_PnC.transform.localScale = new Vector3(1, 1, 1);
        yield return new WaitForSeconds(0.1f);

        win_PnC.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        yield return new WaitForSeconds(0.1f);

        win_PnC.transform.localScale = new Vector3(1, 1, 1);
        yield return new WaitForSeconds(1.5f);

        StartCoroutine("ScaleShow");
    }




    public void PnCBtnOpen(bool open)
    {
        // The position is reset on both open and close, so a dragged button always reappears at
        // its home spot.
        btn_PnC.GetComponent<RectTransform>().localPosition = OriPosition;
        btn_PnC.SetActive(open);

        if (!open)
        {
            // Closing restores normal game speed and plays the end-of-drag effect; opening starts
            // the pulse loop.
            Time.timeScale = 1;
            dragPnCBtnCmp.PlayEndDragEffect();
        }
        else
        {
            ScalePnCBtn(true);
        }
    }




    void ClickBar(GameObject btn)
    {




    }

    public void DoPushAndCounter()
    {
        // Does nothing unless the drag component is enabled and slot A holds an enemy that is not
        // dead; only then is the TIA pattern opened and the resource spent.
        if (dragPnCBtnCmp.enabled == false) return;
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA == null) return;

        if (PrototypePhase4Manager.Instance.CurrentEnemyInA.IsDead)
        {
            return;
        }

        PrototypePhase4Manager.Instance.CurrentEnemyInA.OpenTIAPattern();
        UIResourceBar.Instance.UsePushAndCounter();
    }

    public void DoSuperCounter(EnemyCtrlPhase4 enemy)
    {
        // Sets the player animator's playback speed to 2 for the execution.
        PlayerCtrlPhase4.Instance.AM.speed = 2;

        //把其他人拉回待機狀態



        for (int i = 0; i < PrototypePhase4Manager.Instance.LstEnemySet.Count; i++)
        {
            // Dead enemies skip ToIdle but still have IsInAttackAct cleared, so after the loop
            // only the chosen enemy carries the flag.
            if (PrototypePhase4Manager.Instance.LstEnemySet[i].EnemyHPCtrl.NowHP > 0)
            {
                PrototypePhase4Manager.Instance.LstEnemySet[i].ToIdle();
            }

            PrototypePhase4Manager.Instance.LstEnemySet[i].IsInAttackAct = false;
        }



        enemy.IsInAttackAct = true;


        // The target is replaced and the execution list cut down to this single enemy.
        PrototypePhase4Manager.Instance.ClearCurrentTargetEnemy();
        PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(enemy);
        enemy.DisableFartherEffect(0.3f);
        PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
        PrototypePhase4Manager.Instance.LstEnemyToExcu.Clear();
        PrototypePhase4Manager.Instance.LstEnemyToExcu.Add(enemy);



        // The transition goal is the enemy's AttackTransform when it is the enemy in slot A,
        // otherwise its OriginTransform.
        var t = enemy == PrototypePhase4Manager.Instance.CurrentEnemyInA ? enemy.AttackTransform : enemy.OriginTransform;
        PlayerCtrlPhase4.Instance.AM
            .GetComponent<CharacterAnimationStateInfo>()
            .SetTransitionGoal(t)
            ;

        // The player root and its PlayerGraphics child go back to local origin and identity before
        // FaceTarget, so facing starts from a neutral pose; Find returns null if that child is
        // absent.
        PlayerCtrlPhase4.Instance.gameObject.transform.localPosition = Vector3.zero;
        PlayerCtrlPhase4.Instance.gameObject.transform.localRotation = Quaternion.identity;
        PlayerCtrlPhase4.Instance.gameObject.transform.Find("PlayerGraphics").gameObject.transform.localPosition = Vector3.zero;
        PlayerCtrlPhase4.Instance.gameObject.transform.Find("PlayerGraphics").gameObject.transform.localRotation = Quaternion.identity;
        PlayerCtrlPhase4.Instance.FaceTarget(enemy.gameObject);
        PlayerCtrlPhase4.Instance.AM.SetBool("ToExecu", true);
    }




    /// <summary>
    /// Seed count set by OpenTIARewardEffect and paid out one by one in AddSeeds.
    /// </summary>
    int RewardSeeds = 0;
    public void OpenTIARewardEffect()
    {
        RewardEffect.SetActive(true);

        PrototypePhase4Manager.Instance.CreateSeedExplosion(eLocatorType.POSITION_A);

        var ratio = TimedInputAttackManager.Get().TIADegreePoint / TimedInputAttackManager.Get().TIADegreeCount;
        // The int cast truncates, e.g. 25 × 0.45 = 11.25 adds 11.
        int amount = (int)((float)Instance.MaxResourceValue * ratio);

        ChainMgrPhase4.Instance.AddResourceCount(amount);

        Instance.UpdateReward();

        this.SetDelayCall(OpenTime, CloseOpenRewardEffect);
        // Seeds scale by the same ratio against TIAMaxRewardSeeds.
        RewardSeeds = (int)(HamsterdamParameter.Instance.UsingParam.TIAMaxRewardSeeds * ratio);
        StartCoroutine("AddSeeds");
    }

    System.Collections.IEnumerator AddSeeds()
    {
        // Adds one seed every 0.1 s, so 8 seeds take about 0.8 s; a count of zero adds none.
        for (var i = 0; i < RewardSeeds; ++i)
        {
            UICollectedSeed.Get().Plus(1);
            yield return new WaitForSeconds(0.1f);
        }
    }

    void CloseOpenRewardEffect()
    {
        RewardEffect.SetActive(false);
    }

    /// <summary>
    /// Same as UpdateResourceBar but with a 1-second tween; as it has no SetUpdate(true), DOTween
    /// runs it on scaled time, so it follows Time.timeScale.
    /// </summary>
    public void UpdateReward()
    {
        NowResourceValue = ChainMgrPhase4.Instance.NowResourceCount;
        txt_Combo.text = NowResourceValue.ToString();
        ratio = (float)NowResourceValue / (float)MaxResourceValue;
        tweenBar?.Kill();
        this.tweenBar = DG.Tweening.DOTween.To(
            () =>
            {
                return pic_Fill.fillAmount;
            },
            (value) =>
            {
                pic_Fill.fillAmount = value;
            },
            ratio,
            1
        );

        if (ChainMgrPhase4.Instance.NowResourceCount >= MaxResourceValue)
        {
            PrototypePhase4Manager.Instance.CanExecution = true;
            UIExecution.Instance.ExecuBtnOpen(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
