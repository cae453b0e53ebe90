/*
 * Drives the player character by turning touch gestures (HandlePlayerInput) and arrow keys
 * (Update) into animator triggers and integer parameters for light attack, heavy attack, throw and
 * dodge. Each input is gated by the combat flag, the current action type and IsThrowable. It
 * shares state through singleton managers: PrototypeCoreMechanicMgr holds the enemies, throw and
 * dodge windows and slow motion, ChainMgr holds the chain counter, and SceneMenuMgr picks which
 * scene variant's rules apply. Update also feeds a wrapped normalized time to the animator and
 * runs a 3-second idle timer that the attack, throw and dodge paths restart. GetHit lowers HP,
 * clamped at zero, and either plays a hit reaction or starts the death sequence.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PlayerCtrl : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Awake by the Animator on this same GameObject, so any inspector value is
    /// replaced.
    /// </summary>
    public Animator AM;
    /// <summary>
    /// Heavy attack variants cycle through indices 0 to MAX_ATTACK_TYPE - 1.
    /// </summary>
    private const int MAX_ATTACK_TYPE = 3;

    [SerializeField]
    private Transform PositionA;
    [SerializeField]
    public GameObject EffectPrefab;

    [SerializeField]
    private Vector3 StartPosition;
    [SerializeField]
    private Quaternion StartRotation;

    /// <summary>
    /// EXECUTE blocks all gesture input, ATTACK and THROW block attack input, and THROW also makes
    /// GetHit ignore incoming hits; changed through SetActionType.
    /// </summary>
    public ePlayerActionType _currentActionType = ePlayerActionType.DEFAULT;
    /// <summary>
    /// Starts at 0, so the first heavy attack sends variant 1.
    /// </summary>
    private int _currentHeavyAttackType = 0;

    /// <summary>
    /// Set true when a throw starts; while true, light and heavy attack input is ignored.
    /// </summary>
    public bool IsThrowable = false;

    //IDLE動畫重複播放
    public bool IdleTimerCounting = false;
    /// <summary>
    /// Seconds since the last IdleTimerRestart, advanced only while IdleTimerCounting is true.
    /// </summary>
    private float IdleTimer;
    /// <summary>
    /// Kept in the range 0 and up by GetHit, which clamps at zero instead of going negative.
    /// </summary>
    public int HP = 100;
    public int MaxHP = 100;
    public int LightATK = 35;
    public int HeavyATK = 35;

    /// <summary>
    /// Set in Awake, so it points at the most recently awakened PlayerCtrl.
    /// </summary>
    public static PlayerCtrl Instance { get; private set; }

    void Awake()
    {
        _currentActionType = ePlayerActionType.DEFAULT;
        // Local values are stored, so BackToOriPosition restores the pose relative to the current
        // parent.
        StartPosition = gameObject.transform.localPosition;
        StartRotation = gameObject.transform.localRotation;

        PlayerCtrl.Instance = this;

        // Needs an Animator on the same GameObject; the IdleToRun trigger fires as soon as it is
        // found.
        AM = gameObject.GetComponent<Animator>();
        AM.SetTrigger("IdleToRun");

    }

    public void BackToOriPosition()
    {
        gameObject.transform.localPosition = StartPosition;
        gameObject.transform.localRotation = StartRotation;
    }

    void OnDestroy()
    {
    }

    void Start()
    {
        // If the parameter editor's flag is on, setting the player's values is delegated to that
        // editor.
        if (ParameterEditor_Ver2.Instance.CtrlPimmValue)
        {
            ParameterEditor_Ver2.Instance.SetPimmValue();
        }
    }

    /// <summary>
    /// Maps one gesture to an action. Swipe right does nothing, and swipe up picks throw before
    /// dodge.
    /// </summary>
    public void HandlePlayerInput(ScreenGestures axis)
    {
        if (PrototypeCoreMechanicMgr.Instance.IsInCombat == false)
        {
            return;
        }

        if (_currentActionType == ePlayerActionType.EXECUTE)
        {
            return;
        }

        switch (axis)
        {
            case ScreenGestures.Tap:
                {
                    if (IsThrowable)
                    {
                        return;
                    }

                    if (_currentActionType == ePlayerActionType.ATTACK)
                    {
                        return;
                    }

                    if (_currentActionType == ePlayerActionType.THROW)
                    {
                        return;
                    }

                    // In the tap-to-throw scene a tap may throw or dodge instead of attacking,
                    // depending on which window is open.
                    if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TapToThrow)
                    {
                        ExperimentWithUseTapToThrow();
                    }
                    else
                    {
                        // Clears the current enemy's light hit count before each new light attack.
                        if (PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy != null)
                        {
                            PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy.LightHitCount = 0;
                        }
                        PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = false;
                        AM.SetTrigger("DoLightAttackTrigger");
                        // AttackType is read back in ShowHitEffect and cast to eAttackType: 1 here
                        // for light, 2 for heavy; ThrowType 0 means no throw.
                        AM.SetInteger("AttackType", 1);
                        AM.SetInteger("ThrowType", 0);
                        IdleTimerRestart();
                        ChainCheck();
                    }
                    break;
                }
            case ScreenGestures.SwipeLeft:
            case ScreenGestures.DragLeft:
                {
                    if (IsThrowable)
                    {
                        return;
                    }

                    if (_currentActionType == ePlayerActionType.ATTACK)
                    {
                        return;
                    }
                    if (_currentActionType == ePlayerActionType.THROW)
                    {
                        return;
                    }

                   
                    ChainCheck();
                    PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = false;
                    // Worked cycle: 0 becomes 1, 1 becomes 2, and 2 becomes 3, which hits the
                    // limit and wraps to 0, so successive heavy attacks send 1, 2, 0, 1 and so on.
                    _currentHeavyAttackType = _currentHeavyAttackType + 1;
                    _currentHeavyAttackType = _currentHeavyAttackType >= MAX_ATTACK_TYPE ? 0 : _currentHeavyAttackType;
                    AM.SetInteger(HashIDs.HeavyAttackType, _currentHeavyAttackType);
                    AM.SetTrigger(HashIDs.DoHeavyAttackTrigger);
                    AM.SetInteger("AttackType", 2);
                    AM.SetInteger("ThrowType", 0);
                    IdleTimerRestart();
                    break;
                }
            // Swipe or drag right is accepted but does nothing.
            case ScreenGestures.SwipeRight:
            case ScreenGestures.DragRight:
                {
                    break;
                }
            case ScreenGestures.SwipeUp:
            case ScreenGestures.DragUp:
                {
                    if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TapToThrow)
                    {
                        // 實驗用 Tap 移動
                    }
                    else if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TapEnemyToThrow
                        || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule
                        || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule_Push)
                    {
                        // DoThrow 與 DoDodge 移動至 InGameUI 下封包的攻防按鈕中，由 BTN 觸發
                    }
                    else if(PrototypeCoreMechanicMgr.Instance.EnemyPrepareToAttack)
                    {
                        // Throw window: relies on CurrentAttackEnemy being set whenever
                        // EnemyPrepareToAttack is true, because it is dereferenced without a
                        // check.
                        ChainMgr.Instance.AddChain();
                        PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
                        IsThrowable = true;
                        FaceTarget(PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy._originTransform.gameObject);
                        // EnemyType is shifted by one so that 0 stays free for "no throw"; an
                        // EnemyType of value 0 sends ThrowType 1.
                        AM.SetInteger("ThrowType", (int)PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy.EnemyType + 1);
                        // Drops any pending dodge trigger so it cannot fire after the throw
                        // starts.
                        AM.ResetTrigger("ToDodge");
                        BlackCornerEffect.Hide();
                        IdleTimerRestart();
                        // Clearing the flag uses up the window, so a second swipe cannot start
                        // another throw.
                        PrototypeCoreMechanicMgr.Instance.EnemyPrepareToAttack = false;
                    }
                    else if(PrototypeCoreMechanicMgr.Instance.IsPimCanDodge && PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA != null)
                    {
                        ChainMgr.Instance.AddChain();
                        // Marking the chain as in-threshold keeps the next ChainCheck from
                        // resetting the chain after a dodge.
                        ChainMgr.Instance.IsInCahinThreshold = true;
                        PrototypeCoreMechanicMgr.Instance.PimDodgeSuccess = true;
                        PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
                        BlackCornerEffect.Hide();
                        PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = false;
                        AM.SetInteger("ThrowType", 0);
                        AM.SetTrigger("ToDodge");
                        IdleTimerRestart();
                        // Uses up the dodge window so one window grants one dodge.
                        PrototypeCoreMechanicMgr.Instance.IsPimCanDodge = false;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Keeps the chain count when the chain is promoted or still inside its threshold, and resets
    /// it only when neither is true.
    /// </summary>
    public void ChainCheck()
    {
        if (ChainMgr.Instance.IsPromoteToChain == true)
        {
            // 在連鎖區間內連續攻擊不歸零連鎖數值
        }
        else if (!ChainMgr.Instance.IsInCahinThreshold)
        {
            // 連續攻擊間隔超過 短間隔時限 時，歸零連鎖數值

            ChainMgr.Instance.ResetChain();
        }
    }

    /// <summary>
    /// Does nothing if this object has no TargetFacing component or the target is null.
    /// </summary>
    public void FaceTarget(GameObject target)
    {
        TargetFacing facing = gameObject.GetComponent<TargetFacing>();
        if (facing != null && target != null)
        {
            facing.SetTarget(target.transform);
        }
    }

    /// <summary>
    /// Plays a random hit sound and the hit particle at the given transform's position.
    /// </summary>
    public void ShowExecuteEffect(Transform hitTransform, bool IsMajor)
    {

        AudioManager.Get().PlayRndHitSound();
        HamsterdamEffects.Get().EnableOnceParticle("GetHitEffect_01", hitTransform.position);

    }

    /// <summary>
    /// Same sound and particle as ShowExecuteEffect, then applies the hit to the enemy in slot A
    /// unless it is already dead.
    /// </summary>
    public void ShowHitEffect(Transform hitTransform, bool IsMajor)
    {

        AudioManager.Get().PlayRndHitSound();
        HamsterdamEffects.Get().EnableOnceParticle("GetHitEffect_01", hitTransform.position);


        if (PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA != null)
        {
            if (PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA.NowState != eEnemyState.Death)
            {
                // The attack type comes from the animator integer set when the attack began, so
                // light and heavy hits are told apart here.
                PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA.BeHit((eAttackType)AM.GetInteger("AttackType"), IsMajor);
            }
        }
    }

    /// <summary>
    /// Coroutine that destroys the given object after delayTime seconds.
    /// </summary>
    IEnumerator DestroyEffect(GameObject EffectObj, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        Object.Destroy(EffectObj);
    }

    public void GetHit(EnemyCtrl enemy)
    {
        // Hits that land during a throw are ignored entirely, with no sound and no damage.
        if (_currentActionType == ePlayerActionType.THROW)
        {
            return;
        }
        AudioManager.Get().PlayRndHitSound();
        if (enemy != null)
        {
            // Worked example: HP 30 and enemy ATK 35 gives -5, which is clamped to 0 and leads to
            // the death branch.
            HP = (HP - enemy.ATK) < 0 ? 0 : (HP - enemy.ATK);
            UILifeMeter.Instance.SetPimmHP(HP);

            if (HP > 0)
            {
                // In the new chain rule scenes, taking a hit breaks the chain.
                if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule
                    || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule_Push)
                {
                    ChainMgr.Instance.ResetChain();
                }
                // Power gain is the damage times the multiplier, truncated by the int cast: ATK 35
                // with multiplier 1.5 gives 52.5, which becomes 52.
                UIPowerBar.Instance.SetPowerBar((int)(enemy.ATK * ParameterEditor_Ver2.Instance.DmgTakenMultiplier));
                AM.SetTrigger("ToGetHit");
            }
            else
            {
                PrototypeCoreMechanicMgr.Instance.StopNextEnemyAttackTimer();
                // Stops further enemy attacks before starting death through the singleton.
                Instance.GetDead();
            }
        }
        else
        {
            // A hit without an attacking enemy only logs an error and leaves HP unchanged.
            Debug.LogError("CurrentAttackEnemy is null, but get hit ?" );
        }
    }

    /// <summary>
    /// Enters slow motion at 0.2, plays the death animation and schedules GameOver one second
    /// later.
    /// </summary>
    public void GetDead()
    {
        PrototypeCoreMechanicMgr.Instance.EnableSlowMotion(0.2f);
        AM.SetTrigger("ToDead");
        // Invoke looks the method up by its string name, so renaming GameOver would silently stop
        // this call.
        Invoke("GameOver", 1);
    }

    private void GameOver()
    {
        PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
    }

    /// <summary>
    /// Restarts the idle countdown from zero; called by the attack, throw and dodge paths.
    /// </summary>
    public void IdleTimerRestart()
    {
        IdleTimer = 0;
        IdleTimerCounting = true;
    }

    void Update()
    {
        var stateInfo = AM.GetCurrentAnimatorStateInfo(0);
        var a = stateInfo.normalizedTime;
        // Keeps only the fractional part for looping states: a normalizedTime of 2.75 becomes
        // 0.75.
        a -= Mathf.Floor(a);

        AM.SetFloat(HashIDs.NormalizedTime, a);

        if (IdleTimerCounting)
        {
            IdleTimer += Time.deltaTime;
            // Fires once per restart: counting stops here, and it resumes only on the next
            // IdleTimerRestart.
            if (IdleTimer > 3)
            {
                IdleTimerCounting = false;
                // The idle notice and the chain reset happen only while an enemy is attacking.
                if(PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy != null)
                {
                    PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy.PimmIdle3Sec();

                    if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule
                        || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule_Push)
                    {
                        ChainMgr.Instance.ResetChain();
                    }
                }
            }
        }

        // Keyboard mirror of the gestures, with some differences: left arrow faces the enemy's
        // attack transform and does not reset its light hit count, and right arrow does not
        // advance the heavy variant.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            if (IsThrowable)
            {
                return;
            }

            if (_currentActionType == ePlayerActionType.ATTACK)
            {
                return;
            }

            if (_currentActionType == ePlayerActionType.THROW)
            {
                return;
            }

            if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TapToThrow)
            {
                ExperimentWithUseTapToThrow();
            }
            else
            {
                ChainCheck();
                if (PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy != null)
                {
                    FaceTarget(PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy._attackTransform.gameObject);
                }
                PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = false;
                AM.SetTrigger("DoLightAttackTrigger");
                AM.SetInteger("AttackType", 1);
                AM.SetInteger("ThrowType", 0);
                IdleTimerRestart();
            }
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (IsThrowable)
            {
                return;
            }

            if (_currentActionType == ePlayerActionType.ATTACK)
            {
                return;
            }

            if (_currentActionType == ePlayerActionType.THROW)
            {
                return;
            }

            ChainCheck();
            PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = false;
            AM.SetTrigger(HashIDs.DoHeavyAttackTrigger);
            AM.SetInteger("AttackType", 2);
            AM.SetInteger("ThrowType", 0);
            IdleTimerRestart();
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TapToThrow)
            {
                // 實驗用 Tap 移動


            }
            else if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TapEnemyToThrow 
                || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule
                || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule_Push)
            {
                // DoThrow 與 DoDodge 移動至 InGameUI 下封包的攻防按鈕中，由 BTN 觸發



            }
            else
            {
                if (PrototypeCoreMechanicMgr.Instance.EnemyPrepareToAttack)
                {
                    ChainMgr.Instance.AddChain();
                    PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
                    IsThrowable = true;
                    FaceTarget(PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy._originTransform.gameObject);
                    AM.SetInteger("ThrowType", (int)PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy.EnemyType + 1);
                    BlackCornerEffect.Hide();
                    IdleTimerRestart();
                    PrototypeCoreMechanicMgr.Instance.EnemyPrepareToAttack = false;
                }
                else if(PrototypeCoreMechanicMgr.Instance.IsPimCanDodge && PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy != null)
                {
                    ChainMgr.Instance.AddChain();
                    ChainMgr.Instance.IsInCahinThreshold = true;
                    PrototypeCoreMechanicMgr.Instance.PimDodgeSuccess = true;
                    PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
                    BlackCornerEffect.Hide();
                    PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = false;
                    AM.SetTrigger("ToDodge");
                    IdleTimerRestart();
                    PrototypeCoreMechanicMgr.Instance.IsPimCanDodge = false;
                }
                
            }

        }
    }

    /// <summary>
    /// Reads the single character at index 10 of the attacking enemy's object name as a number; a
    /// name shorter than 11 characters throws ArgumentOutOfRangeException, and a non-digit throws
    /// FormatException.
    /// </summary>
    public void CheckPimFaceDirect()
    {
        string EnemyTransName = PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy._originTransform.gameObject.name;
        System.Int16 EnemyId = System.Convert.ToInt16(EnemyTransName.Substring(10, 1));
        // For ids above 3 the character is mirrored with an x scale of -1 and set to a fixed
        // rotation; for example, a 5 there mirrors the character and a 2 falls back to the default
        // facing.
        if (EnemyId > 3)
        {
            this.GetComponent<TargetFacing>().SetIsTargeting(false);
            gameObject.transform.localRotation = Quaternion.Euler(new Vector3(3, 160, 14));
            gameObject.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            DefaultFaceDirect();
        }
    }

    /// <summary>
    /// Turns off targeting and restores the fixed default rotation and unmirrored scale, undoing
    /// CheckPimFaceDirect's mirroring.
    /// </summary>
    public void DefaultFaceDirect()
    {
        this.GetComponent<TargetFacing>().SetIsTargeting(false);
        gameObject.transform.localRotation = Quaternion.Euler(new Vector3(-16, 0, 0));
        gameObject.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Tap handling for the tap-to-throw scene, in priority order: throw, then dodge, then light
    /// attack.
    /// </summary>
    private void ExperimentWithUseTapToThrow()
    {
        if (PrototypeCoreMechanicMgr.Instance.EnemyPrepareToAttack)
        {
            DoThrow();
        }
        else if (PrototypeCoreMechanicMgr.Instance.IsPimCanDodge)
        {
            // A dodge window with no attacking enemy does nothing and does not fall through to a
            // light attack.
            if (PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy != null)
            {
                ChainMgr.Instance.AddChain();
                ChainMgr.Instance.IsInCahinThreshold = true;
                PrototypeCoreMechanicMgr.Instance.PimDodgeSuccess = true;
                PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
                BlackCornerEffect.Hide();
                PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = false;
                AM.SetTrigger("ToDodge");
                IdleTimerRestart();
                PrototypeCoreMechanicMgr.Instance.IsPimCanDodge = false;
            }
        }
        else
        {
            ChainCheck();
            if (PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy != null)
            {
                PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy.LightHitCount = 0;
            }
            PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = false;
            AM.SetTrigger("DoLightAttackTrigger");
            AM.SetInteger("AttackType", 1);
            AM.SetInteger("ThrowType", 0);
            IdleTimerRestart();
        }
    }

    /// <summary>
    /// Starts a throw at the attacking enemy using the same ThrowType offset as the swipe path;
    /// EnemyPrepareToAttack is left as it is here, and CurrentAttackEnemy must be set.
    /// </summary>
    public void DoThrow()
    {
        ChainMgr.Instance.AddChain();
        PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
        IsThrowable = true;
        FaceTarget(PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy._originTransform.gameObject);
        AM.SetInteger("ThrowType", (int)PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy.EnemyType + 1);
        BlackCornerEffect.Hide();
        IdleTimerRestart();
    }

    /// <summary>
    /// Public dodge entry with the same guard and effects as the swipe-up dodge; it does nothing
    /// when the window is closed or slot A is empty.
    /// </summary>
    public void DoDodge()
    {
        if (PrototypeCoreMechanicMgr.Instance.IsPimCanDodge && PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA != null)
        {
            ChainMgr.Instance.AddChain();
            ChainMgr.Instance.IsInCahinThreshold = true;
            PrototypeCoreMechanicMgr.Instance.PimDodgeSuccess = true;
            PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
            BlackCornerEffect.Hide();
            PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = false;
            AM.SetInteger("ThrowType", 0);
            AM.SetTrigger("ToDodge");
            IdleTimerRestart();
            PrototypeCoreMechanicMgr.Instance.IsPimCanDodge = false;
        }
    }

    /// <summary>
    /// Sets the action state that gates input handling and GetHit.
    /// </summary>
    public void SetActionType(ePlayerActionType actionType)
    {
        _currentActionType = actionType;
    }
}
