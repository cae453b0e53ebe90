/*
 * Drives one enemy through a duel with the player character, kept in step with
 * PrototypeCoreMechanicMgr's _enemies and BackEnemies arrays, its next-attack timer and its
 * EnemyCount tally. An attack runs CallAttack, then PrepareComplete, then AttackComplete, after
 * which the enemy stands in BLOCK or DODGE at random. BeHit drains BlockHP, DodgeHP or CoreHP
 * according to the state and the attack type. HPOverToNextState moves a guard into CORE_DAMAGE,
 * and when called in CORE_DAMAGE it starts a KO. On a KO, DeadShow flickers the meshes and lowers
 * EnemyCount, and CheckEnemyBackOfMe promotes any enemy waiting behind into the freed slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyCtrl : MonoBehaviour
{
    /// <summary>
    /// Raised only from HPOverToNextState, when EnemyCount is still 1 as a core KO starts; the ?.
    /// call means nothing happens if there are no subscribers.
    /// </summary>
    public static Action LastEnemyInEncounterDied;

    public Animator AM;

    [SerializeField]
    private SkinnedMeshRenderer SMR;
    [SerializeField]
    private MeshRenderer[] SMR_Eye;
    [SerializeField]
    public GameObject HeadObj;

    [SerializeField]
    public Transform _originTransform;

    [SerializeField]
    public Transform _attackTransform;

    [SerializeField]
    public Quaternion localRotationToA;

    [SerializeField]
    GameObject _dizzyStartEffect;

    public int LightHitCount;

    public int ATK = 20;
    /// <summary>
    /// These caps are restored by ChangeState: BlockHP and DodgeHP refill to them on each BLOCK or
    /// DODGE entry, while CoreHP is set to MaxCoreHP only in Start.
    /// </summary>
    public int MaxBlockHP = 100;
    public int MaxDodgeHP = 100;
    public int MaxCoreHP = 100;

    /// <summary>
    /// These scale the player's HeavyATK and LightATK only for hits taken in CORE_DAMAGE; guard
    /// hits ignore them.
    /// </summary>
    public float HeavyAttackmultipliers = 1;
    public float LightAttackmultipliers = 1;
    public eEnemyType EnemyType;
    public eEnemyState NowState;


    /// <summary>
    /// Working pools that BeHit lowers and that ChangeState or Start refill.
    /// </summary>
    int BlockHP = 100;
    int DodgeHP = 100;
    int CoreHP = 100;

    /// <summary>
    /// While this flag or IsPushNow is set, guard hits in BeHit do no damage and GetHitAnimation
    /// plays no hit reaction. Every ChangeState case except BE_EXECU clears both flags.
    /// </summary>
    bool _IsAttackInANow;

    public bool IsAttackInANow
    {
        get
        {
            return _IsAttackInANow;
        }
        set
        {
            _IsAttackInANow = value;
        }
    }
    public bool IsPushNow;

    private TargetFacing EnemyTargetFacing;

    /// <summary>
    /// Set once by ShakeEnemy, so the idle KO through CoreHPOver_CurrentAttackEnemyChanged runs a
    /// single time.
    /// </summary>
    public bool IsDead;

    void Awake()
    {
        AM = this.gameObject.GetComponent<Animator>();
        EnemyTargetFacing = this.gameObject.GetComponent<TargetFacing>();

        // The parent of the entity root is taken as the home locator; StandAtOriPosition later
        // reparents the entity root under it.
        _originTransform = this.gameObject.transform.parent.parent;
        // The attack point comes from PrototypePhase4Manager, so that manager's Instance must
        // already exist when this Awake runs.
        _attackTransform = PrototypePhase4Manager.Instance.AttackPositionA;
        // localRotationToA is the rotation, in this transform's own space, that looks from the
        // enemy toward attack point A. ChangeState(IDLE) snaps back to it, and CheckEnemyBackOfMe
        // recomputes it for a promoted enemy.
        Vector3 localDirectToA = transform.InverseTransformDirection(_attackTransform.position - transform.position);
        localRotationToA = Quaternion.LookRotation(localDirectToA);
    }
    void Start()
    {
        // CoreHP gets its full value only here, in Start. Until ChangeState refills them, BlockHP
        // and DodgeHP keep their field default of 100.
        FaceTarget(PlayerCtrl.Instance.gameObject);
        CoreHP = MaxCoreHP;


        ParameterEditor_Ver2.Instance.SetEnemyValue(this);

        _dizzyStartEffect.SetActive(false);

    }


    /// <summary>
    /// 敵人開啟攻擊，敵人的動畫物件名稱為"Armature"
    /// </summary>
    public void CallAttack()
    {
        // Without an Animator the call does nothing, so the enemy is not registered as
        // CurrentAttackEnemy either.
        if (AM == null)
            return;

        AM.SetTrigger("StartFight");

        //設定整個功能管理器的參考目標
        PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy = this;

        //如果在現代感的場景，在敵人攻擊時同步檢查小米面向方向    
        if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSide
            || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSideInput)
        {
            PlayerCtrl.Instance.CheckPimFaceDirect();
        }

    }

    /// <summary>
    /// 在攻擊過程中預備完成，這時候"只有"在攻擊埠的敵人要趕快完成攻擊
    /// 計時器還會繼續執行給下個敵人"攻擊量暖牌"的時間
    /// </summary>
    public void PrepareComplete()
    {

        PrototypeCoreMechanicMgr.Instance.EnemyPrepareToAttack = false;
        //現場如果有小米攻擊失敗，在小米失敗的時候已經把開放投擲的state關掉了，一正一反可防呆
        PrototypeCoreMechanicMgr.Instance.CanThrowWhenWindUp = false;

        //minor 20231005 
        //Unity有時候沒有把小米在投擲動畫時的AttackType帶入ThrowType，導致敵人還是進入攻擊動畫
        //先在這邊做防呆
        if(PlayerCtrl.Instance.AM.GetInteger("ThrowType") == 0)
        {

            // The enemy turns to attack point A, plays ToAttackInB and sends the previous attacker
            // home only when the player's ThrowType parameter is 0. Otherwise only the two flags
            // above are cleared.
            FaceTarget(_attackTransform.gameObject);

            AM.SetTrigger("ToAttackInB");
            PreEnemyGoBack();
        }
    }


    /// <summary>
    /// Sends the enemy recorded in EnemyToGoback to IDLE and clears the record, so each recorded
    /// enemy is sent back once. With nobody recorded, it does nothing.
    /// </summary>
    void PreEnemyGoBack()
    {
        if (PrototypeCoreMechanicMgr.Instance.EnemyToGoback != null)
        {
            PrototypeCoreMechanicMgr.Instance.EnemyToGoback.ChangeState(eEnemyState.IDLE);            
            PrototypeCoreMechanicMgr.Instance.EnemyToGoback = null;
        }
    }

    /// <summary>
    /// 敵人攻擊行為完成 
    /// </summary>
    public void AttackComplete()
    {
        //讓功能腳本知道身在A攻擊位的敵人是誰                
        PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA = this;

        FaceTarget(PlayerCtrl.Instance.gameObject);


        // Random.Range(0, 10) returns 0 to 9, so the even values 0, 2, 4, 6 and 8 give BLOCK and
        // the odd values give DODGE: five each, an even split. StandAtAttackPosition, PimmIdle3Sec
        // and BackToPreStateAfterAttackInA use the same draw.
        int rand = UnityEngine.Random.Range(0, 10);
        if (rand % 2 == 0)
        {
            this.ChangeState(eEnemyState.BLOCK);
        }
        else
        {
            this.ChangeState(eEnemyState.DODGE);
        }

        //敵人攻擊完畢時，通知計時器進入下個敵人攻擊
        PrototypeCoreMechanicMgr.Instance.StartNextEnemyAttackTimer();

        PlayerCtrl.Instance.IdleTimerRestart();
    }

    /// <summary>
    /// Plays the enemy's reaction to a player dodge. It sends the previous attacker home, turns
    /// toward attack point A, clears the prepare and throw flags and restarts the next-attack
    /// timer, without changing NowState.
    /// </summary>
    public void CallByPimDodge()
    {                        
        PreEnemyGoBack();
        FaceTarget(_attackTransform.gameObject);
        AM.SetTrigger("DodgeByPim");

        //提前是B的敵人先做B入A攻擊
        PrototypeCoreMechanicMgr.Instance.EnemyPrepareToAttack = false;

        //小米出現閃避後，關閉可投擲state
        PrototypeCoreMechanicMgr.Instance.CanThrowWhenWindUp = false;

        PrototypeCoreMechanicMgr.Instance.StartNextEnemyAttackTimer();
    }

    /// <summary>
    /// 閒晃中的敵人在攻擊埠呼吸
    /// </summary>
    public void StandAtAttackPosition()
    {
        // Same random guard pick as AttackComplete, but without registering as CurrentEnemyInA and
        // without touching any timer.
        FaceTarget(PlayerCtrl.Instance.gameObject);

        //ver1 - 亂數切換狀態
        int rand = UnityEngine.Random.Range(0, 10);
        if (rand % 2 == 0)
        {
            this.ChangeState(eEnemyState.BLOCK);
        }
        else
        {
            this.ChangeState(eEnemyState.DODGE);
        }
    }

    /// <summary>
    /// 待命中的敵人在初始Root呼吸
    /// </summary>
    public void StandAtOriPosition()
    {
        //v2 - 在開始的時候把entity父層從敵人1移出來，放置到path的原始位置
        //20210831:要用parent不然localPosition的機制是和parent的座標軸產生關聯
        this.transform.parent.gameObject.transform.parent = _originTransform;
        // After reparenting, the root's local position and this transform's local position and
        // rotation are zeroed, which puts the enemy on _originTransform. The root's own local
        // rotation is kept.
        this.transform.parent.transform.localPosition = Vector3.zero;

        this.gameObject.transform.localPosition = Vector3.zero;
        this.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// 狀態改變時設定重置參數，之後需要加入非挨打引起的HP設定
    /// </summary>
    public void ChangeState(eEnemyState State)
    {
        // NowState is assigned after the switch for any value, even one that has no case. BLOCK
        // and DODGE refill their own pool, so guard damage never carries over between visits.
        // CORE_DAMAGE leaves CoreHP unchanged, so core damage adds up across visits. BE_EXECU sets
        // no trigger and leaves both flags as they were.
        switch (State)
        {
            //挨不同打擊所損失的HP要進行加總每個狀態都要保留原始血量

            case eEnemyState.BLOCK:

                //如果前一個主目標不是自己，要重新設定面向
                if (EnemyTargetFacing.target != PlayerCtrl.Instance.gameObject.transform)
                {
                    FaceTarget(PlayerCtrl.Instance.gameObject);
                }

                IsAttackInANow = false;
                IsPushNow = false;
                AM.SetTrigger("GetBlocking");

                BlockHP = MaxBlockHP;

                //側邊自動關閉"面向眩暈START"動畫
                _dizzyStartEffect.SetActive(false);
                break;

            case eEnemyState.DODGE:

                //如果前一個主目標不是自己，要重新設定面向
                if (EnemyTargetFacing.target != PlayerCtrl.Instance.gameObject.transform)
                {
                    FaceTarget(PlayerCtrl.Instance.gameObject);
                }

                IsAttackInANow = false;
                IsPushNow = false;
                AM.SetTrigger("GetDodging");

                DodgeHP = MaxDodgeHP;

                //側邊自動關閉"面向眩暈START"動畫
                _dizzyStartEffect.SetActive(false);
                break;

            case eEnemyState.CORE_DAMAGE:

                IsAttackInANow = false;
                IsPushNow = false;
                AM.SetTrigger("GetCoreDamage");

                //側邊自動開啟"面向眩暈START"動畫
                _dizzyStartEffect.SetActive(true);

                break;
            case eEnemyState.IDLE:

                IsAttackInANow = false;
                IsPushNow = false;
                // IDLE switches TargetFacing off and snaps the local rotation straight to
                // localRotationToA, instead of retargeting.
                GetComponent<TargetFacing>().SetIsTargeting(false);

                //以相對於自身原點機制來說，當敵人被打擊後原地站著時會等到TPose動作結束後才會複位面向
                this.gameObject.transform.localRotation = localRotationToA;

                AM.SetTrigger("ToIdle");

                //側邊自動關閉"面向眩暈START"動畫
                _dizzyStartEffect.SetActive(false);

                break;

            case eEnemyState.BE_EXECU:

                //暫時關閉小米在攻擊一半時自動攻擊的計時器
                PlayerCtrl.Instance.IdleTimerCounting = false;

                // During an execution, both the player's idle timer and the next-attack timer are
                // halted.
                PrototypeCoreMechanicMgr.Instance.StopNextEnemyAttackTimer();

                //側邊自動關閉"面向眩暈START"動畫
                _dizzyStartEffect.SetActive(false);
                break;
        }

        NowState = State;
    }

    /// <summary>
    /// 敵人主體被打
    /// </summary>
    /// <param name="AttackType"></param>
    /// <param name="IsMajor"></param>
    public void BeHit(eAttackType AttackType, bool IsMajor)
    {
        // Each guard is hurt only by its matching attack: HEAVY hurts BLOCK, LIGHT hurts DODGE,
        // and a dodge counter hurts either. Any other pairing does nothing here. A break inside an
        // inner if leaves the whole switch, so a hit taken mid-attack or mid-push skips the
        // damage, shake, chain and power bar.
        switch (NowState)
        {
            //進行扣HP動作完成後設定播放的動畫
            case eEnemyState.BLOCK:

                //小米重攻擊，且沒有在攻擊一半又沒有進入推的階段，播放挨打動畫
                if (AttackType == eAttackType.HEAVY)
                {
                    //小米重攻擊，如果在攻擊一半或進入推的狀態時挨打就不用挨打動畫
                    if (IsAttackInANow)
                        break;

                    if (IsPushNow)
                        break;

                    //20210818:需求再修正，敵人在攻擊及推的時候就算被命中也不需要扣HP

                    int DamageResult = (int)(PlayerCtrl.Instance.HeavyATK);
                    // Heavy damage floors BlockHP at 0; for example, with HeavyATK 30, a BlockHP
                    // of 20 becomes 0.
                    BlockHP = (BlockHP - DamageResult) < 0 ? 0 : BlockHP - DamageResult;

                    //敵人畫面震動
                    StartCoroutine(ShakeEnemy());


                    //20220912:連擊只有在打血條部分才需要啟動
                    if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Character || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule_Push)
                    {
                        //累積連擊數
                        ChainMgr.Instance.AddChain();
                    }

                    //累積power bar數字(當前連擊倍數 * Input強度計算的數字)
                    UIPowerBar.Instance.SetPowerBar((int)(ParameterEditor_Ver2.Instance.PowerPoint_Heavy * ChainMgr.Instance.NowChainMultiplier));
                }

                //閃躲反擊
                if (AttackType == eAttackType.DODGE_COUNTER_ATTACK)
                {
                    int DamageResult = 30;
                    // The counter floors at 5 rather than 0. With BlockHP 20, 20 - 30 is negative,
                    // so BlockHP becomes 5; from 50 it becomes 20. Unlike the DODGE branch, this
                    // counter adds no chain count and feeds a fixed 30 to the power bar.
                    BlockHP = (BlockHP - DamageResult) < 0 ? 5 : BlockHP - DamageResult;

                    //敵人畫面震動
                    StartCoroutine(ShakeEnemy());

                    //累積power bar數字
                    UIPowerBar.Instance.SetPowerBar(30);
                }
                break;
            case eEnemyState.DODGE:

                //小米輕攻擊，且沒有在攻擊一半又沒有進入推的階段
                if (AttackType == eAttackType.LIGHT)
                {
                    //小米輕攻擊，如果在攻擊一半或進入推的狀態時挨打就不用挨打動畫
                    if (IsAttackInANow)
                        break;

                    if (IsPushNow)
                        break;

                    int DamageResult = (int)(PlayerCtrl.Instance.LightATK);
                    DodgeHP = (DodgeHP - DamageResult) < 0 ? 0 : DodgeHP - DamageResult;

                    //敵人畫面震動
                    StartCoroutine(ShakeEnemy());

                    //20220912:連擊只有在打血條部分才需要啟動
                    if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Character || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule_Push)
                    {
                        //累積連擊數
                        ChainMgr.Instance.AddChain();
                    }

                    //累積power bar數字(當前連擊倍數 * Input強度計算的數字)
                    UIPowerBar.Instance.SetPowerBar((int)(ParameterEditor_Ver2.Instance.PowerPoint_Light * ChainMgr.Instance.NowChainMultiplier));
                }

                //閃躲反擊
                if (AttackType == eAttackType.DODGE_COUNTER_ATTACK)
                {
                    int DamageResult = 30;
                    // Same floor of 5 as the BLOCK counter, but here the counter also adds to the
                    // chain in the chain scenes.
                    DodgeHP = (DodgeHP - DamageResult) < 0 ? 5 : DodgeHP - DamageResult;

                    //敵人畫面震動
                    StartCoroutine(ShakeEnemy());

                    //20220912:連擊只有在打血條部分才需要啟動
                    if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Character || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule_Push)
                    {
                        //累積連擊數
                        ChainMgr.Instance.AddChain();
                    }

                    //累積power bar數字
                    UIPowerBar.Instance.SetPowerBar(DamageResult);
                }
                break;

            case eEnemyState.CORE_DAMAGE:

                //20210818:需求再修正，敵人在攻擊及推的時候就算被命中也不需要扣HP

                //小米重攻擊，如果在攻擊一半或進入推的狀態時挨打就不用挨打動畫
                if (IsAttackInANow && AttackType != eAttackType.DODGE_COUNTER_ATTACK)
                    break;

                // A counter still lands while the enemy is attacking in A, but no hit of any type
                // lands during a push.
                if (IsPushNow)
                    break;

                //HP判斷，扣除必要傷害，注意不要超過最低限制值0
                int Damage = 0;
                if (AttackType == eAttackType.HEAVY)
                {
                    // The multipliers apply only here. For example, HeavyATK 20 with
                    // HeavyAttackmultipliers 1.5 gives 30, and the int cast truncates any
                    // fraction.
                    Damage = (int)(PlayerCtrl.Instance.HeavyATK * HeavyAttackmultipliers);
                }
                else
                {
                    Damage = (int)(PlayerCtrl.Instance.LightATK * LightAttackmultipliers);
                }


                //20210818:閃避反擊的部分美術說反擊攻擊效果同重攻擊一樣
                if (AttackType == eAttackType.DODGE_COUNTER_ATTACK)
                {
                    // A counter always does 30, overriding the LIGHT value its non-HEAVY type was
                    // given in the else branch above.
                    Damage = 30;
                }

                //殘留血量判斷有沒有超過MAX
                int oldCoreHP = CoreHP;
                // oldCoreHP keeps the value from before this hit, so a hit on a core that was
                // already empty adds no chain.
                CoreHP = (CoreHP - Damage) < 0 ? 0 : CoreHP - Damage;

                //血條Effect
                MaterialEffects myMEs = this.GetComponent<MaterialEffects>();
                MaterialEffect myME = myMEs.GetMaterialEffect(EllerelDefine.ME_HURT);
                if (myME != null)
                {
                    if (CoreHP > 0)
                    {
                        // The blend value is the fraction of core lost, with a minimum of 0.2.
                        // With MaxCoreHP 100, CoreHP 90 gives 0.1, which is raised to 0.2, and
                        // CoreHP 40 gives 0.6. When the core reaches 0, the material is reset
                        // instead.
                        float haveDamagePercentageToBlendValue = (float)(MaxCoreHP - CoreHP) / (float)MaxCoreHP;
                        haveDamagePercentageToBlendValue = haveDamagePercentageToBlendValue < 0.2f ? 0.2f : haveDamagePercentageToBlendValue;
                        myME.SetProgressValue(haveDamagePercentageToBlendValue);                        
                        myME.PlaySimpleBackwards();
                    }
                    else if (CoreHP == 0)
                    {
                        myME.ResetMaterial();                        
                    }
                }

                //敵人畫面震動
                StartCoroutine(ShakeEnemy());

                //20220912:連擊只有在打血條部分才需要啟動
                if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Character || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule_Push)
                {

                    //造成傷害時，如果不是"打自己傷害計算"，就累加總"傷害連打"數
                    if (oldCoreHP > 0)
                    {
                        //累積連擊數
                        ChainMgr.Instance.AddChain();
                    }
                }


                //累積power bar數字(當前連擊倍數 * Input強度計算的數字)
                if (AttackType == eAttackType.HEAVY)
                {
                    UIPowerBar.Instance.SetPowerBar((int)(ParameterEditor_Ver2.Instance.PowerPoint_Heavy * ChainMgr.Instance.NowChainMultiplier));
                }
                else
                {
                    // Every non-HEAVY type, counter included, adds the light power points here.
                    UIPowerBar.Instance.SetPowerBar((int)(ParameterEditor_Ver2.Instance.PowerPoint_Light * ChainMgr.Instance.NowChainMultiplier));
                }

                //隨機延續連段
                if (AttackType != eAttackType.DODGE_COUNTER_ATTACK && CoreHP > 0 && CoreHP < MaxCoreHP / 2)
                {
                    // Only light or heavy hits that leave the core above 0 and below half qualify
                    // (integer division, so under 50 of 100). A draw below 2 out of 0 to 9 gives a
                    // 20% chance to start a push, and IsPushNow then blocks further core damage
                    // until PushComplete.
                    int roulette = UnityEngine.Random.Range(0, 10);
                    if (roulette < 2)
                    {
                        PlayerCtrl.Instance.IdleTimerCounting = false;
                        IsPushNow = true;
                        AM.SetTrigger("ToPush");

                        //側邊自動關閉"面向眩暈START"動畫
                        _dizzyStartEffect.SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 播放被打動畫
    /// </summary>
    /// <param name="AniType">動畫名稱後綴</param>
    public void GetHitAnimation(string AniType)
    {
        //先抓出小米攻擊類型
        eAttackType SmallisType = (eAttackType)PlayerCtrl.Instance.AM.GetInteger("AttackType");

        //小米閃避反擊以外的攻擊
        if (SmallisType != eAttackType.DODGE_COUNTER_ATTACK)
        {
            // The player's current AttackType integer picks the branch, not the caller. AniType
            // only supplies the trigger suffix after "GetHit_".
            switch (NowState)
            {
                case eEnemyState.BLOCK:

                    if (SmallisType == eAttackType.HEAVY)
                    {
                        //小米重攻擊，如果在攻擊一半或進入推的狀態時挨打就不用挨打動畫
                        //20210818:在重攻擊對方的格擋態時，小米攻擊一半開始攻擊以外的狀態挨打都要取消挨打動畫
                        if (!IsAttackInANow && !IsPushNow)
                        {
                            AM.SetTrigger("GetHit_" + AniType);

                            //20230104:50X50ms重攻下連打時會發現有時候閃避會瞬間移動的現象
                            //原因是在連打的時候，[小米做出fail的動作時], [敵人則趕緊會轉GetHit動作]
                            //結果二者設定同名參數時會導致GetHit動作變成一起都會進入FAIL狀態，二者位置也會隨即對調
                            //最終的解決方案是限制敵人使用LIGHT動畫的狀態，不然敵人都不會被打到了
                        }
                    }
                    else
                    {
                        // A light hit on a blocking enemy shakes it, forces the player into
                        // ToLightFail and spawns the blocked-hit particle 5 units up and 8 units
                        // to the right of the enemy.
                        if (!IsAttackInANow && !IsPushNow)
                        {
                            //震動敵人
                            StartCoroutine(ShakeEnemy());

                            //修正Pim的動畫回歸Idle
                            PlayerCtrl.Instance.AM.SetTrigger("ToLightFail");

                            //LightHit特效
                            Vector3 SpawnPoint = this.transform.position + this.transform.up * 5f + this.transform.right * 8f;
                            EllerelEffects.Get().EnableOnceParticle("BlockedHitEffect_01", SpawnPoint);
                        }
                    }
                    break;
                case eEnemyState.DODGE:

                    if (SmallisType == eAttackType.LIGHT)
                    {
                        //小米輕攻擊，如果在攻擊一半或進入推的狀態時挨打就不用挨打動畫
                        //20210818:在輕攻擊對方的閃躲態時，小米攻擊一半 & 推的狀態以外挨打都要取消挨打動畫
                        if (!IsAttackInANow && !IsPushNow)
                        {
                            AM.SetTrigger("GetHit_" + AniType);
                        }
                    }
                    else
                    {
                        //20210818:需求再修正，重攻擊在輕攻擊閃躲態的時候不會顯示FAIL動畫

                        if (!IsAttackInANow && !IsPushNow)
                        {
                            //修正FAIL動作為閃躲
                            AM.SetTrigger("ToDodge");

                            //修正Pim的動畫回歸Idle
                            PlayerCtrl.Instance.AM.SetTrigger("ToHeavyFail");
                        }
                    }
                    break;

                case eEnemyState.CORE_DAMAGE:

                    //20210818:需求再修正，敵人在攻擊及推的時候就算被命中也不需要有挨打動畫
                    if (CoreHP > 0 && !IsAttackInANow && !IsPushNow)
                    {
                        AM.SetTrigger("GetHit_" + AniType);
                    }

                    break;
                case eEnemyState.BE_EXECU:
                    AM.SetTrigger("GetHit_" + AniType);
                    break;
            }
        }
        //小米閃避反擊類型
        else
        {
            //閃避反擊可以靜態，所以挨打動畫可無視
            AM.SetTrigger("GetHit_" + AniType);
        }
    }

    /// <summary>
    /// 播放反擊動畫
    /// </summary>
    /// <param name="AniType">動畫名稱後綴</param>
    public void GetCounterAnimation(string AniType)
    {
        // AniType is ignored; the trigger comes from HashIDs.CounterByPimTrigger.
        AM.SetTrigger(HashIDs.CounterByPimTrigger);
    }

    /// <summary>
    /// 播放被打動畫結束後，回到挨打前的動畫
    /// </summary>
    public void BackToPreStateAfterGetHit()
    {
        switch (NowState)
        {
            case eEnemyState.BLOCK:

                // The block pose level shows how much damage was taken. A full pool gives
                // GetBlocking, a pool within one HeavyATK of full gives LV2, and anything lower
                // gives LV3. With MaxBlockHP 100 and HeavyATK 30, 70 to 99 is LV2 and below 70 is
                // LV3.
                if (BlockHP == MaxBlockHP)
                {
                    AM.SetTrigger("GetBlocking");
                }
                else if (BlockHP >= MaxBlockHP - PlayerCtrl.Instance.HeavyATK && BlockHP < MaxBlockHP)
                {
                    AM.SetTrigger("GetBlocking_LV2");
                }
                else
                {
                    AM.SetTrigger("GetBlocking_LV3");
                }
                break;

            //20210830:沒有身體和核心有距離差了
            case eEnemyState.DODGE:
                AM.SetTrigger("GetDodging");
                break;

            //傷害HP判斷
            case eEnemyState.CORE_DAMAGE:

                //在受傷後且HP>0的狀態才進行挨打動畫結束的動作
                if (CoreHP > 0)
                {
                    // A core at 0 gets no trigger here; the KO is left to other methods.
                    AM.SetTrigger("GetCoreDamage");
                }
                break;

            case eEnemyState.BE_EXECU:
                AM.SetTrigger("GetCoreDamage");
                break;
        }
    }

    /// <summary>
    /// 當敵人死亡時擊殺方法，可被加入到最後一刀的行為
    /// </summary>
    public void BeExecuteToDead()
    {
        // Starts the execution KO: clears CurrentAttackEnemy, plays ToKO, starts DeadShow and
        // empties this enemy's _enemies slot without promoting any back enemy.
        FaceTarget(PlayerCtrl.Instance.gameObject);

        PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy = null;

        AM.SetTrigger("ToKO");

        //啟用淡出敵人下檯
        StartCoroutine("DeadShow");

        // This enemy's _enemies slot is emptied here. DoAfterExecute runs 0.8 s later, and only
        // when LstEnemyToExcu holds exactly one entry.
        PrototypeCoreMechanicMgr.Instance._enemies[GetIdxOf_enemies()] = null;

        //如果這回是在屍檢單的最後一擊
        if (UIPowerBar.Instance.LstEnemyToExcu.Count == 1)
        {
            //避免和現有Exec0.x秒ping auto finish的機制重疊，設定一個完成delay
            Invoke("DoAfterExecute", 0.8f);
        }
    }

    /// <summary>
    /// Runs 0.8 s after the execution, which is before DeadShow lowers EnemyCount at about 1.35 s,
    /// so EnemyCount still counts this enemy and a value above 1 means others remain. A cullingMask
    /// of 1 renders only layer 0.
    /// </summary>
    private void DoAfterExecute()
    {
        //玩家camera視野修正到基本視野
        Camera.main.cullingMask = 1;

        //關閉小米屍檢camera的遮蔽語斷視野
        PlayerCtrl.Instance.transform
            .Find("Camera_locator/ExecutionCamera")
            .GetComponent<Camera>().enabled = false;

        //當屍檢完後修正小米面向
        PlayerCtrl.Instance.FaceTarget(_attackTransform.gameObject);

        //當屍檢完後回復小米狀態
        PlayerCtrl.Instance._currentActionType = ePlayerActionType.DEFAULT;

        //minor 20220121:為了PowerBar的陰影材質封裝，所以Pim & Enemy 要獨立出來當gameObject的Parent，Entity移動時同時帶動Parent
        //在屍檢後的核心碎裂interval間，把powerbar的entity根底轉回小米根底，方便射線的偵測演出
        GameObject PimParent = PlayerCtrl.Instance.transform.parent.gameObject;
        // The player's root goes back under the scene object named Pim_locator with a zeroed local
        // pose, and the player is then zeroed under that root. GameObject.Find returns only active
        // objects.
        PimParent.transform.parent = GameObject.Find("Pim_locator").transform;
        PimParent.transform.localPosition = Vector3.zero;
        PimParent.transform.localRotation = Quaternion.identity;
        PlayerCtrl.Instance.transform.localPosition = Vector3.zero;
        PlayerCtrl.Instance.transform.localRotation = Quaternion.identity;


        //-----核心碎裂interval-----


        if (PrototypeCoreMechanicMgr.Instance.EnemyCount > 1)
        {
            PrototypeCoreMechanicMgr.Instance.CallNextEnemyAttack();
        }
    }

    /// <summary>
    /// 目前Enemy在所屬要攻擊的狀態下HP達到本狀態的MAX，需自動進入下個狀態的函式
    /// </summary>
    public void HPOverToNextState()
    {
        // BLOCK and DODGE both move to CORE_DAMAGE, a call in CORE_DAMAGE starts the KO, and any
        // other state does nothing.
        switch (NowState)
        {                                   
            case eEnemyState.BLOCK:
            case eEnemyState.DODGE:
                this.ChangeState(eEnemyState.CORE_DAMAGE);
                break;
            //核心損壞(基本上為死亡狀態)
            case eEnemyState.CORE_DAMAGE:                

                FaceTarget(PlayerCtrl.Instance.gameObject);
                

                PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy = null;

                AM.SetTrigger("ToKO");

                //啟用淡出敵人下檯
                StartCoroutine("DeadShow");

                _dizzyStartEffect.SetActive(false);

                //敵人攻擊行為(被殺)完成時，暫停下次敵人攻擊的計時器
                PrototypeCoreMechanicMgr.Instance.StopNextEnemyAttackTimer();

                // This enemy is still in _enemies at this point, so the check looks only at the
                // other slots, and another attacker is called only if one remains. EnemyCount is
                // read below before DeadShow lowers it, so a count of 1 means this is the
                // encounter's final enemy.
                if (!IsTheLastEnemyIn_enemies())
                {
                    PrototypeCoreMechanicMgr.Instance.CallNextEnemyAttack();
                }

                //minor 20220912:進場所有敵人都死亡時，儲存目前連段數以及，停所有監聽結束連段的事件
                if (PrototypeCoreMechanicMgr.Instance.EnemyCount == 1)
                {
                    //儲存目前連段數，需要進入5MENU的shortcut時，用ComboToSeed轉成關卡說明中combo型態的數字
                    ChainMgr.Instance.ComboToSeed = ChainMgr.Instance.NowChainCount;

                    //停止進場監聽
                    PrototypeCoreMechanicMgr.Instance.IsInCombat = false;

                    //當下是關卡的最終擊殺，執行下一關監聽的函式
                    LastEnemyInEncounterDied?.Invoke();
                }


                //當敵人退場的同時，檢查自己後方有沒有補上的敵人，如果有，即時更新enemy的localTransform跟localRotation
                //注意，在enemy的React中，enemy的localRotation會在Idle時更新
                CheckEnemyBackOfMe();

                break;
        }
    }

    /// <summary>
    /// HP來到CORE_DAMAGE後核心HP到0的時候Enemy的動畫設定以及面向等等事件
    /// </summary>
    public void CoreHPOver_CurrentAttackEnemyChanged()
    {
        //敵人面向人物
        FaceTarget(PlayerCtrl.Instance.gameObject);

        //*敵人死亡等等行為

        AM.SetTrigger("ToKO");

        //啟用淡出敵人下檯
        StartCoroutine("DeadShow");

        //當敵人退場的同時，檢查自己後方有沒有補上的敵人，如果有，即時更新enemy的localTransform跟localRotation
        //注意，在enemy的React中，enemy的localRotation會在Idle時更新
        CheckEnemyBackOfMe();
    }

    //最後一刀結束後，進入下一場戰鬥前的處理
    private void GoNextFight()
    {
        //在兩側場景中，校正小米到預設面向
        if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSide
            || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSideInput)
        {
            PlayerCtrl.Instance.DefaultFaceDirect();
        }

        //面向敵人清註記tween顏色
        UIPowerBar.Instance.SeedCollectShow();
    }

    /// <summary>
    /// Waits 1 s, then hides and shows the meshes three times in 0.05 s steps and hides them for
    /// good after a further 0.1 s, about 1.35 s in all. Only then does it lower EnemyCount. The
    /// call that brings it to 0 or below runs GoNextFight, which resets the player's facing in
    /// two-side scenes and shows seed collection.
    /// </summary>
    IEnumerator DeadShow()
    {
        yield return new WaitForSeconds(1.0f);
        MeshOpen(false);
        yield return new WaitForSeconds(0.05f);
        MeshOpen(true);
        yield return new WaitForSeconds(0.05f);
        MeshOpen(false);
        yield return new WaitForSeconds(0.05f);
        MeshOpen(true);
        yield return new WaitForSeconds(0.05f);
        MeshOpen(false);
        yield return new WaitForSeconds(0.05f);
        MeshOpen(true);
        yield return new WaitForSeconds(0.1f);
        MeshOpen(false);

        --PrototypeCoreMechanicMgr.Instance.EnemyCount;
        if (PrototypeCoreMechanicMgr.Instance.EnemyCount <= 0)
        {            
            GoNextFight();            
        }
    }

    /// <summary>
    /// 目前死亡的Enemy離場的同時，檢查自己後方有沒有補上的敵人：
    /// ・如果有，將之移到自己的locator位置並更新原始位置
    /// ・同時重算該敵人相對於A攻擊位的面向
    /// </summary>
    private void CheckEnemyBackOfMe()
    {
        //層級關係是Lon->Enemy->Entity

        //第一步 找出自己在_enemies[]中的idx
        int EnemySelfIdx = GetIdxOf_enemies();

        // An index of -1 means this enemy is no longer in _enemies; the method logs and returns,
        // leaving both arrays unchanged.
        if (EnemySelfIdx == -1)
        {
            Debug.LogError("This enemy is not in _enemies[], but it deads now ?!");
            return;
        }            

        //第二步 將locator 轉換到能看到背後敵人的位置(全部的data都要轉)  
        if (PrototypeCoreMechanicMgr.Instance.BackEnemies[EnemySelfIdx] != null)
        {
            //0123 out -> 013
            bool IsLastEnemy = IsTheLastEnemyIn_enemies();

            //Pin -> Lon -> Enemy -> Entity -> bodymesh

            //Enemy : locator -> Lon ->  Enemy -> Entity -> bodymesh

            //20210830c+d parent需要用parent，不然需要計算兩個localposition
            GameObject EnemyRoot = PrototypeCoreMechanicMgr.Instance.BackEnemies[EnemySelfIdx].transform.parent.gameObject;

            // The back enemy's root, its transform's parent, moves under this slot's locator and
            // is zeroed, so the promoted enemy stands where this one stood. Its _originTransform
            // then points at that locator for later StandAtOriPosition calls.
            EnemyRoot.transform.parent = PrototypeCoreMechanicMgr.Instance.EnemyLocators[EnemySelfIdx].transform;
            EnemyRoot.transform.localPosition = Vector3.zero;
            EnemyRoot.transform.localRotation = Quaternion.Euler(Vector3.zero);

            PrototypeCoreMechanicMgr.Instance.BackEnemies[EnemySelfIdx]._originTransform = PrototypeCoreMechanicMgr.Instance.EnemyLocators[EnemySelfIdx].transform;

            //更新相對於自身A點的localRotation量
            //20210829:我發現parent的所有移動量到localrotation也會一起被考慮量進來，因為目前物件的陣列是按照層次關係被存下來的
            Vector3 localDirectToA = PrototypeCoreMechanicMgr.Instance.BackEnemies[EnemySelfIdx].transform.InverseTransformDirection(PrototypeCoreMechanicMgr.Instance.BackEnemies[EnemySelfIdx]._attackTransform.position - PrototypeCoreMechanicMgr.Instance.BackEnemies[EnemySelfIdx].transform.position);
            // Recomputed the same way as in Awake, because the promoted enemy's position and
            // parent have changed.
            PrototypeCoreMechanicMgr.Instance.BackEnemies[EnemySelfIdx].localRotationToA = Quaternion.LookRotation(localDirectToA);

            //將管理器的_enemies完成更新
            PrototypeCoreMechanicMgr.Instance._enemies[EnemySelfIdx] = PrototypeCoreMechanicMgr.Instance.BackEnemies[EnemySelfIdx];
            PrototypeCoreMechanicMgr.Instance.BackEnemies[EnemySelfIdx] = null;//目前的EnemyData也可以不用留那麼久了                        

            // IsLastEnemy was taken before the slot was refilled, so it is true when only the
            // promoted enemy remains. In that case the timer is stopped and CallNextEnemyAttack
            // gives the promoted enemy the turn.
            if(IsLastEnemy)
            {
                //關閉被打被擊殺後的下個enemy決定權
                PrototypeCoreMechanicMgr.Instance.StopNextEnemyAttackTimer();
                //分配攻擊的決定權給當下跳到self index table的新角色
                PrototypeCoreMechanicMgr.Instance.CallNextEnemyAttack();
            }
        }
        else
        {
            // With no enemy waiting behind, the slot is simply emptied.
            PrototypeCoreMechanicMgr.Instance._enemies[EnemySelfIdx] = null;
        }
    }

    void MeshOpen(bool open)
    {
        // The body renderer and every eye renderer are switched together.
        SMR.enabled = open;

        for (int i = 0; i < SMR_Eye.Length; i++)
        {
            SMR_Eye[i].enabled = open;
        }
    }

    /// <summary>
    /// 回傳在名單中的Idx索引值，為-1代表現在此物件不在名單中
    /// </summary>
    /// <returns></returns>
    public int GetIdxOf_enemies()
    {
        // The loop does not stop at a match, so a duplicate entry yields the highest matching
        // index, and no match returns -1.
        int EnemySelfIdx = -1;

        for (int i = 0; i < PrototypeCoreMechanicMgr.Instance._enemies.Length; i++)
        {
            if (PrototypeCoreMechanicMgr.Instance._enemies[i] == this)
            {
                EnemySelfIdx = i;
            }
        }

        return EnemySelfIdx;    
    }

    /// <summary>
    /// 判斷名單中除了自己以外是否已沒有其他敵人
    /// </summary>
    /// <returns></returns>
    bool IsTheLastEnemyIn_enemies()
    {
        // GetIdxOf_enemies is called on every iteration to skip this enemy's own slot; if this
        // enemy is absent (-1), every slot is checked. An array of only nulls returns true.
        bool IsTheLast = true;


        for (int i = 0; i < PrototypeCoreMechanicMgr.Instance._enemies.Length; i++)
        {
            if (i == GetIdxOf_enemies())
                continue;

            if (PrototypeCoreMechanicMgr.Instance._enemies[i] != null)
            {
                IsTheLast = false;
                break;
            }
        }

        return IsTheLast;
    }


    public void FaceTarget(GameObject target)
    {
        TargetFacing tf = GetComponent<TargetFacing>();
        // A missing TargetFacing or a null target makes the call do nothing.
        if (tf != null && target != null)
        {
            tf.SetTarget(target.transform);
        }
    }

    IEnumerator ShakeEnemy()
    {
        //功能是造成敵人的畫面晃動

        GameObject ParentObj = this.gameObject.transform.parent.gameObject;
        // Offsets of 0.1 are applied to the parent root at 0.01 s steps over ten steps, and then
        // OriPos is restored, so any other move of that root during the shake is overwritten.
        Vector3 OriPos = ParentObj.transform.localPosition;

        ParentObj.transform.localPosition = OriPos + new Vector3(-0.1f, 0.1f, 0);
        yield return new WaitForSeconds(0.01f);
        ParentObj.transform.localPosition = OriPos + new Vector3(0.1f, -0.1f, 0);
        yield return new WaitForSeconds(0.01f);
        ParentObj.transform.localPosition = OriPos + new Vector3(0.1f, 0.1f, 0);
        yield return new WaitForSeconds(0.01f);
        ParentObj.transform.localPosition = OriPos + new Vector3(-0.1f, -0.1f, 0);
        yield return new WaitForSeconds(0.01f);
        ParentObj.transform.localPosition = OriPos + new Vector3(0, -0.1f, 0);
        yield return new WaitForSeconds(0.01f);
        ParentObj.transform.localPosition = OriPos + new Vector3(0.1f, 0.1f, 0);
        yield return new WaitForSeconds(0.01f);
        ParentObj.transform.localPosition = OriPos + new Vector3(-0.1f, 0.1f, 0);
        yield return new WaitForSeconds(0.01f);
        ParentObj.transform.localPosition = OriPos + new Vector3(0.1f, -0.1f, 0);
        yield return new WaitForSeconds(0.01f);
        ParentObj.transform.localPosition = OriPos + new Vector3(0, 0.1f, 0);
        yield return new WaitForSeconds(0.01f);
        ParentObj.transform.localPosition = OriPos + new Vector3(-0.1f, -0.1f, 0);
        yield return new WaitForSeconds(0.01f);
        ParentObj.transform.localPosition = OriPos;

        switch (NowState)
        {
            case eEnemyState.BLOCK:
                break;
            case eEnemyState.DODGE:
                break;

            //挨打的時候扣血如果被扣到0就會進入下個enemy的攻擊state，為有始有終的規則不應該存在下一個enemy
            //所以在這邊取消掉受到挨打時HP等於0的演出
            case eEnemyState.CORE_DAMAGE:
                break;
            //20210828:這個case是原本就挨過HP = 0的敵人，所以可進行是否達到死亡判定
            case eEnemyState.IDLE:
                // Only an IDLE enemy with an empty core dies here, and IsDead limits it to one KO.
                // Enemies in BLOCK, DODGE or CORE_DAMAGE are left alone.
                if (CoreHP == 0 && !IsDead)
                {
                    IsDead = true;
                    this.CoreHPOver_CurrentAttackEnemyChanged();
                }
                break;
        }
    }

    public void PimmIdle3Sec()
    {
        // In BLOCK or DODGE, only the current attacker starts ToAttackInA. A CORE_DAMAGE enemy
        // returns to a random guard, and IDLE or any other state does nothing.
        switch (NowState)
        {
            //20210830 閃避規則改變輕攻擊閃避演出不再回到A前面
            case eEnemyState.BLOCK:
            case eEnemyState.DODGE:
                if (PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy == this)
                {
                    AM.SetTrigger("ToAttackInA");

                    //敵人進入攻擊動畫行為後，暫時重設下個敵人攻擊計時器，避免動畫進行中有其他敵人在B進入A
                    PlayerCtrl.Instance.IdleTimerRestart();
                }
                break;

            case eEnemyState.CORE_DAMAGE:
                int rand = UnityEngine.Random.Range(0, 10);
                if (rand % 2 == 0)
                {
                    this.ChangeState(eEnemyState.BLOCK);
                }
                else
                {
                    this.ChangeState(eEnemyState.DODGE);
                }

                PlayerCtrl.Instance.IdleTimerRestart();
                break;

            case eEnemyState.IDLE:
                break;
        }
    }

    /// <summary>
    /// 從攻擊一半轉換挨打行為回到前一個行為動畫設定
    /// </summary>
    public void BackToPreStateAfterAttackInA()
    {
        // Cleared for every state. Block pose levels follow the same rule as
        // BackToPreStateAfterGetHit. A CORE_DAMAGE enemy with CoreHP 0 stays as it is; otherwise
        // it picks a random guard.
        IsAttackInANow = false;
        switch (NowState)
        {
            case eEnemyState.BLOCK:

                if (BlockHP == MaxBlockHP)
                {
                    AM.SetTrigger("GetBlocking");
                }
                else if (BlockHP >= MaxBlockHP - PlayerCtrl.Instance.HeavyATK && BlockHP < MaxBlockHP)
                {
                    AM.SetTrigger("GetBlocking_LV2");
                }
                else
                {
                    AM.SetTrigger("GetBlocking_LV3");
                }
                break;
            case eEnemyState.DODGE:
                AM.SetTrigger("GetDodging");
                break;
            case eEnemyState.CORE_DAMAGE:

                if (CoreHP == 0)
                {

                }
                else
                {
                    int rand = UnityEngine.Random.Range(0, 10);
                    if (rand % 2 == 0)
                    {
                        this.ChangeState(eEnemyState.BLOCK);
                    }
                    else
                    {
                        this.ChangeState(eEnemyState.DODGE);
                    }

                    PlayerCtrl.Instance.IdleTimerRestart();
                }

                break;
        }
    }

    /// <summary>
    /// 推振幅結束
    /// </summary>
    public void PushComplete()
    {
        IsPushNow = false;

        //推奏結束後的出現機率
        int rand = UnityEngine.Random.Range(0, 100);

        // rand runs from 0 to 99. Rolls below AttackRateRange attack, the lower half of the rest
        // blocks and the remainder dodges. With the default of 50, 0-49 attack, 50-74 block and
        // 75-99 dodge; with 100 every roll attacks, and with 0 it is an even split between block
        // and dodge.
        int AttackRateRangePrimaryValue = 50;

        //取巧地方，如果程式中有注入代表要調整機率的數值，就採用參數
        if (ParameterEditor_Ver2.Instance.CtrlPush)
        {
            AttackRateRangePrimaryValue = ParameterEditor_Ver2.Instance.AttackAfterPushPUpperLimit;
            AttackRateRangePrimaryValue = AttackRateRangePrimaryValue > 100 ? 100 : AttackRateRangePrimaryValue;//保證不會超過100
            // The editor value is clamped to 0..100 so that every range stays inside rand's span.
            AttackRateRangePrimaryValue = AttackRateRangePrimaryValue < 0 ? 0 : AttackRateRangePrimaryValue;
        }

        //攻擊機率範圍，目前保有參數
        int AttackRateRange = 0;

        AttackRateRange = AttackRateRangePrimaryValue;

        // An attack roll by an enemy that is not CurrentAttackEnemy changes nothing: NowState
        // stays the same and no timer restarts.
        if (rand < AttackRateRange)
        {
            //如果前一個目標是自己
            if (PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy == this)
            {
                AM.SetTrigger("ToAttackInA");
            }
        }
        //修正回之前的隨機方法
        else if(rand >= AttackRateRange && rand < AttackRateRange + (100 - AttackRateRange) / 2)
        {
            this.ChangeState(eEnemyState.BLOCK);

            PlayerCtrl.Instance.IdleTimerRestart();
        }
        else
        {
            this.ChangeState(eEnemyState.DODGE);

            PlayerCtrl.Instance.IdleTimerRestart();
        }
    }      

    // Update is called once per frame
    void Update()
    {
    }
}
