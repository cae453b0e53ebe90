/*
 * Scene-level controller for the rotating-ring boss phase: it builds the slot manager over its
 * root, drives it every frame and runs the boss attack cycle. Initial fills the ring without
 * animation and, after one second, lowers the scaffold and starts the cycle. In the cycle, a
 * delayed DoRandomAttack turns the boss toward the player's slot, then a second delay fires a low
 * or mid attack and reschedules itself. Scaffold falls counted from outside switch on fury mode
 * and end the phase once their gates are reached. Other scripts reach this instance through the
 * static Get.
 */
using UnityEngine;
using DG.Tweening;
using Ellerel.Manager.CustomStructure;
using Ellerel.CustomCamera;

public class RotateSceneManager : MonoBehaviour
{
    [SerializeField]
    private Transform _root;
    [Header("--------------------------")]
    [SerializeField]
    private GameObject _citizenPrefab;
    [SerializeField]
    private GameObject _cratePrefab;
    [SerializeField]
    private GameObject _crateOpenBottomPrefab;
    [SerializeField]
    private ScaffoldObjectManager _scaffoldObjectMgr;

    private RigDictionary _rigDictionary;
    private RotateSceneObjectSlotManager _sceneObjectSlotMgr;
    private bool _hasGoToNextPhase;
    private Ellerel.Parameter.CustomStructure.ThirdBossFightPhase2Structure _usingParam;
    /// <summary>
    /// Set in Awake; Get falls back to searching the scene while it is still null.
    /// </summary>
    private static RotateSceneManager ms_instance;
    private int _attackingTimes;
    private int _scaffoldFallingTimes;
    private bool _isFuryMode;
    /// <summary>
    /// Starts as a placeholder tween so the Kill calls in StopAttacking work before the boss has
    /// turned even once.
    /// </summary>
    private Tweener _bossRotatingTween;

    public Transform Root { get { return _root; } }

    internal GameObject CratePrefab { get { return _cratePrefab; } }
    internal GameObject CitizenPrefab { get { return _citizenPrefab; } }
    internal GameObject CrateOpenBottomPrefab { get { return _crateOpenBottomPrefab; } }
    public ScaffoldObjectManager ScaffoldObjectMgr {  get { return _scaffoldObjectMgr; } }
    public int ScaffoldFallingTimes { get { return _scaffoldFallingTimes; } set { _scaffoldFallingTimes = value; } }
    
    void Awake()
    {
        ms_instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Initial();
    }

    bool _initialized;
    /// <summary>
    /// Guarded so repeated calls, whether from Start or from other scripts, build the slot manager
    /// only once. The first fill runs without tweening, so the ring is populated at once and
    /// Respawning clears immediately.
    /// </summary>
    public void Initial()
    {
        if (_initialized)
            return;
        _initialized = true;

        _sceneObjectSlotMgr = new RotateSceneObjectSlotManager();
        _sceneObjectSlotMgr.Initial(_root);
        _scaffoldObjectMgr.Initial();
        _bossRotatingTween = EllerelExtensions.CreateDummyTween();
        _usingParam = EllerelParameter.Instance.UsingParam.ThirdBossFightPhase2Parameter;

        BreakAndRespawnAllCrates(false);
        EllerelExtensions.SetDelayCall(this, 1f, () => {
            _scaffoldObjectMgr.TryLoweringScaffold();
            StartAttacking();
        });

    }

    public void RescueCitizen()
    {
    }

    /// <summary>
    /// Runs once: it fades to black, switches the stage after half a second while the screen is
    /// covered, then fades back out.
    /// </summary>
    void GoToNextPhase()
    {
        if (_hasGoToNextPhase)
            return;
        _hasGoToNextPhase = true;
        BlackBlockerEffect.Get().FadeIn(1f, 0.5f);
        EllerelExtensions.SetDelayCall(this, 0.5f, () =>
        {
            GameplayStrategy.Get().SwitchToThirdBossBeatUpStage();
            BlackBlockerEffect.Get().FadeOut(0.5f);
        });
    }

    public void BreakAllObjects(bool isAttack)
    {
        _sceneObjectSlotMgr.BreakAllObjects(isAttack);
    }

    public void BreakAndRespawnAllCrates(bool tween = true)
    {
        _sceneObjectSlotMgr.BreakAndRespawnAllCrates(tween);
    }

    /// <summary>
    /// Only objects tagged InteractiveObject are destroyed; other colliders entering the trigger
    /// are ignored.
    /// </summary>
    public void EnterDestroyTrigger(Collider other)
    {
        if (other.gameObject.tag.CompareTo("InteractiveObject") == 0)
            Destroy(other.gameObject);
    }

    public void StopSelfSpin()
    {
        _root.GetComponent<SelfSpinScript>().enabled = false;
    }

    public static RotateSceneManager Get()
    {
        if (ms_instance == null)
        {
            ms_instance = GameObject.FindObjectOfType<RotateSceneManager>();
        }
        return ms_instance;
    }

    private void DoLowAttack()
    {
        //由RotateSceneManager觸發由BossCtrl來攻擊
        Boss003RunnerPhaseCtrl.Get().Animator.SetTrigger(HashIDs.ToRegularAttack);
        Boss003RunnerPhaseCtrl.Get().Animator.SetInteger(HashIDs.GenericType, (int)EllerelDefine.eRegularAttackType.DOWN_ATTACK);
    }

    private void DoMidAttack()
    {
        //由RotateSceneManager觸發由BossCtrl來攻擊
        Boss003RunnerPhaseCtrl.Get().Animator.SetTrigger(HashIDs.ToRegularAttack);
        Boss003RunnerPhaseCtrl.Get().Animator.SetInteger(HashIDs.GenericType, (int)EllerelDefine.eRegularAttackType.HEAD_ATTACK);
    }

    private void DoResetAttack()
    {
        //由RotateSceneManager觸發由BossCtrl來攻擊
        Boss003RunnerPhaseCtrl.Get().Animator.SetTrigger(HashIDs.Reset);
    }

    public void StartLowAttackDetecting()
    {
        _sceneObjectSlotMgr.StartLowAttackDetecting();
    }

    public void StartMidAttackDetecting()
    {
        _sceneObjectSlotMgr.StartMidAttackDetecting();
    }

    public void StopAttackDetecting()
    {
        _sceneObjectSlotMgr.StopAttackDetecting();
    }

    /// <summary>
    /// Fury mode uses its own latency parameter instead of the regular one for the wait before the
    /// next turn and attack.
    /// </summary>
    void StartAttacking()
    {
        var latency = _isFuryMode ? _usingParam.FuryModeAttackLatency : _usingParam.RegularModeAttackLatency;
        EllerelExtensions.SetDelayCall(this, latency, DoRandomAttack, -1);
    }

    private void Delay_DoAttackAfterRotating(float delay)
    {
        EllerelExtensions.SetDelayCall(this, delay, DoAttackAfterRotating);
    }

    /// <summary>
    /// Shuffling the two actions and calling the first picks a low or a mid attack at random; the
    /// cycle is then rescheduled.
    /// </summary>
    private void DoAttackAfterRotating()
    {
        System.Action[] actions = new System.Action[2] { DoLowAttack, DoMidAttack };
        actions.Shuffle();
        actions[0].Invoke();
        StartAttacking();
    }

    /// <summary>
    /// Cancels the boss turn and every pending step of the attack cycle, so a restart never runs
    /// alongside an older schedule.
    /// </summary>
    public void StopAttacking()
    {
        _bossRotatingTween.Kill();
        EllerelExtensions.RemoveDelayCall(this, DoRandomAttack);
        EllerelExtensions.RemoveDelayCall(this, StartAttacking);
        EllerelExtensions.RemoveDelayCall(this, DoAttackAfterRotating);
    }

    /// <summary>
    /// Skips its turn while the ring is refilling or the scaffold is detaching. When
    /// CheckResetAttack reports too few targets, it triggers the reset animation and zeroes the
    /// attack count instead of turning.
    /// </summary>
    void DoRandomAttack()
    {
        if (_sceneObjectSlotMgr.Respawning)
            return;

        if (_scaffoldObjectMgr.IsDetaching)
            return;

        if (CheckResetAttack())
        {
            DoResetAttack();
            _attackingTimes = 0;
            return;
        }

        StopAttacking();
        if (Boss003RunnerPhaseCtrl.Get() == null)
            return;
        Boss003RunnerPhaseCtrl.Get().Animator.SetTrigger(HashIDs.DoRegularWindUp);
        _bossRotatingTween.Kill();
        var target = Boss003RunnerPhaseCtrl.Get().transform;
        var bossRotationY = target.localRotation.eulerAngles.y;
        // Aims the boss at the player's slot: each slot is 15 degrees, offset by one slot and by
        // -90. Example: player in slot 5 gives -90 + 6 × 15 = 0; slot 0 gives -75, which wraps to
        // 285.
        float calcRotationY = -90f + (_sceneObjectSlotMgr.GetPlayerLocation() + 1) * 15f;
        calcRotationY = (calcRotationY + 360f) % 360f;
        var goalRotation = new Vector3(0f, calcRotationY, 0f);
        
        // The tween drives a dummy value and is used only for its 0.67-second timing. OnUpdate
        // interpolates the Y angle linearly from the starting value to the target, and OnComplete
        // snaps to the exact goal before scheduling the attack.
        _bossRotatingTween = DOTween.To(() => 0f, x => { x = 0f; }, 0f, 0.67f)
            .OnUpdate(() =>
            {
                float rotationY = Mathf.Lerp(bossRotationY, calcRotationY, _bossRotatingTween.Elapsed(true) / 0.67f);
                rotationY = rotationY < 0 ? (rotationY + 360f) % 360f : rotationY;
                target.localRotation = Quaternion.Euler(0f, rotationY, 0f);
            })
            .OnComplete(() =>
            {
                target.localRotation = Quaternion.Euler(goalRotation);
                Delay_DoAttackAfterRotating(_usingParam.DelayAttackAfterRotating);
                _attackingTimes++;
            });
    }

    /// <summary>
    /// A reset is due when no citizen is left, or when at most three crates remain on the whole
    /// ring.
    /// </summary>
    private bool CheckResetAttack()
    {
        if (_sceneObjectSlotMgr.GetTotalCitizenQuantity() == 0)
            return true;

        if (_sceneObjectSlotMgr.GetTotalCrateQuantity() <= 3)
            return true;

        return false;
    }

    public void RemoveSceneObject(BaseBoss003Phase002CharacterCtrl ctrl)
    {
        _sceneObjectSlotMgr.RemoveSceneObject(ctrl);

    }

    /// <summary>
    /// Expects the scaffold fall count to have been raised already. Crossing FuryModeScaffoldGate
    /// turns fury mode on once and shows its material effect at full strength. Reaching
    /// EndPhaseScaffoldGate moves on to the next phase instead of pushing the scaffold away.
    /// </summary>
    public void UpdateScaffolfFalling()
    {
        StopAttacking();
        if (!_isFuryMode && _scaffoldFallingTimes >= _usingParam.FuryModeScaffoldGate)
        {
            _isFuryMode = true;
            var matEffs = Boss003Ctrl.Get().GetComponentInChildren<MaterialEffects>();
            var matEff = matEffs.GetMaterialEffect(EllerelDefine.ME_FURY_MODE);
            matEff.SetProgressValue(1.0f);
            StartAttacking();
        }
        if (_scaffoldFallingTimes >= _usingParam.EndPhaseScaffoldGate)
        {
            GoToNextPhase();
            return;
        }
        _scaffoldObjectMgr.ScaffoldPushAway();
        Boss003Ctrl.Get().Animator.SetTrigger("DoScaffoldPushAway");
        CameraCtrl.Get().Animator.SetTrigger("DoScaffoldPushAway");
        StartAttacking();
    }

    // Update is called once per frame
    void Update()
    {
        _sceneObjectSlotMgr.Update();

        // If the slot two before the player holds exactly two crates and the slot three before
        // holds none, one crate is added to the latter. Adding slotCount before the modulo keeps
        // indexes non-negative; for example, player slot 1 checks slots 23 and 22.
        int slotCount = RotateSceneObjectSlotManager.SLOT_QUANTITY;
        int playerLoc = _sceneObjectSlotMgr.GetPlayerLocation();
        int stepOne = (playerLoc + slotCount - 2) % slotCount;//玩家前面的槽位
        int stepTwo = (playerLoc + slotCount - 3) % slotCount;//再前一個槽位
        System.Func<int, int> func = new System.Func<int, int>(_sceneObjectSlotMgr.GetCrateQuantity);
        if (func(stepOne) == 2 && func(stepTwo) == 0)
            _sceneObjectSlotMgr.SpawnCrate(stepTwo, 1);

        // The keys below are test shortcuts and are read only when keyboard testing is enabled.
        if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
            return;

        if (Input.GetKeyDown(KeyCode.A))
        {
            _sceneObjectSlotMgr.GetPlayerLocation();
            // Turns the boss instantly with the DoRandomAttack formula, but offset by three slots
            // instead of one.
            Boss003RunnerPhaseCtrl.Get().transform.localRotation = Quaternion.Euler(0f, -90f + (_sceneObjectSlotMgr.GetPlayerLocation() + 3) * 15f, 0f);
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            DoLowAttack();
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            DoMidAttack();
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            DoResetAttack();
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            GoToNextPhase();
        }
    }


}
