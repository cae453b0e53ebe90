/*
 * Turns Unity animation events fired from an enemy's clips into changes on the linked
 * EnemyCtrlPhase4, the player singleton, the camera, UI telegraphs, equipment and boss
 * controllers. Most handlers first pass themselves and the event to the base class's
 * EventPreProcess and stop when it answers false; a few skip that gate and act at once. Several
 * read optional or required keys from the event's stringParameter as JSON through LitJson. Flags
 * shared between handlers live on _EC, for example IsAbleToPushCounterInA, IsAbleToBeCounter,
 * IsInCounterStance, CurrentLevel and blocking progress. Some handlers register undo callbacks
 * with StateChangeCallbackManager for _animator, and the boss handlers do nothing when no matching
 * controller is found in the animator's parents.
 */
using Character.State.Pim;
using DG.Tweening;
using UnityEngine;
using Ellerel.CustomCamera;

using Ellerel.Utility.CustomStructure;
using LitJson;

#region animator event 備註說明
//    function OpenRegularTelegraph
//    function RegularAttack_End
//    function FaceToPimm
//    function HitPimm
//    function DeactiaveAllEquipments
//    function EnemyPushStart
//    function EnemyPushComplete
//    function TransitionEnd
//    function TimedInputAttackA_End
//    function CreateProjectile

//    function DecreaseEnemyLevel
//    function BreakWeopon
//    function ShowWeapon
//    function EnablePushAndCounterInA
  #endregion animator event 備註說明
public class EnemyAniEventRecevier : BaseAnimationEventHandler
{
    /// <summary>
    /// Read or written by nearly every handler without a null check, so it must be assigned before
    /// any clip event fires.
    /// </summary>
    public EnemyCtrlPhase4 _EC;

    /// <summary>
    /// Reads a "duration" number from the event's JSON string and hands it to CameraCtrl; the key
    /// is expected to be present.
    /// </summary>
    private void SetAnimationCamera(AnimationEvent e)
    {
        if (EventPreProcess(SetAnimationCamera, e) == false)
        {
            return;
        }
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(e.stringParameter);

        float duration = (float)jd["duration"];

        CameraCtrl.Get().SetAnimationCamera(duration);
    }

    /// <summary>
    /// Same JSON shape as SetAnimationCamera: the "duration" value is passed on to the
    /// non-animation camera switch.
    /// </summary>
    private void SetNonAnimationCamera(AnimationEvent e)
    {
        if (EventPreProcess(SetNonAnimationCamera, e) == false)
        {
            return;
        }
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(e.stringParameter);

        float duration = (float)jd["duration"];

        CameraCtrl.Get().SetNonAnimationCamera(duration);
    }

    /// <summary>
    /// Fires the player's DoBePushed trigger on the frame the enemy clip marks, so the player's
    /// reaction lines up with the push.
    /// </summary>
    private void EnemyPushStart(AnimationEvent e)
    {
        if (EventPreProcess(EnemyPushStart, e) == false)
        {
            return;
        }
        PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.DoBePushed);
    }

    /// <summary>
    /// Has no work after the gate; EventPreProcess is its whole effect.
    /// </summary>
    private void EnemyPushComplete(AnimationEvent e)
    {
        if (EventPreProcess(EnemyPushComplete, e) == false)
        {
            return;
        }
    }
    /// <summary>
    /// Looks up a TargetFacing under the animator's object on every call and aims it at the
    /// player's transform; it does nothing if either one is missing.
    /// </summary>
    private void FaceToPimm(AnimationEvent evt)
    {
        if (EventPreProcess(FaceToPimm, evt) == false)
        {
            return;
        }

        TargetFacing tf = _animator.GetComponentInChildren<TargetFacing>();
        if (tf != null && PlayerCtrlPhase4.Instance != null)
        {
            tf.SetTarget(PlayerCtrlPhase4.Instance.transform);
        }
    }
    /// <summary>
    /// Forwards to the controller's delegate without the EventPreProcess gate, and only when a
    /// listener is attached.
    /// </summary>
    private void TimedInputAttackA_End(AnimationEvent e)
    {
        if (_EC.TimedInputAttackAEndAnimEvent != null)
        {
            _EC.TimedInputAttackAEndAnimEvent(e);
        }
    }

    /// <summary>
    /// Override of the base hook: after the gate it calls the controller's
    /// TryPopNextAttackAnimation.
    /// </summary>
    protected override void TryPopNextAttackAnimation_TIA(AnimationEvent e)
    {
        if (EventPreProcess(TryPopNextAttackAnimation_TIA, e) == false)
        {
            return;
        }
        _EC.TryPopNextAttackAnimation();
    }

    /// <summary>
    /// Ungated forwarder to SpecialAttackEndAnimEvent, skipped when no listener is attached.
    /// </summary>
    private void SpecialAtkEnd(AnimationEvent evt)
    {
        if (_EC.SpecialAttackEndAnimEvent != null)
        {
            _EC.SpecialAttackEndAnimEvent(evt);
        }
    }

    /// <summary>
    /// Registers the enemy with UITelegraph; unlike OpenAutoSpecialTelegraph, no matching
    /// UnRegister is set up here.
    /// </summary>
    private void OpenRegularTelegraph(AnimationEvent evt)
    {
        if (EventPreProcess(OpenRegularTelegraph, evt) == false)
        {
            return;
        }

        UITelegraph.Register(_EC);
    }

    /// <summary>
    /// The B wind-up end goes to RegularWindUp_B_EndAnimEvent; RegularWindUpA_End below feeds the A
    /// delegate.
    /// </summary>
    private void RegularWindUpB_End(AnimationEvent evt)
    {
        if (EventPreProcess(RegularWindUpB_End, evt) == false)
        {
            return;
        }

        if (_EC.RegularWindUp_B_EndAnimEvent != null)
        {
            _EC.RegularWindUp_B_EndAnimEvent(evt);
        }
    }

    private void RegularWindUpA_End(AnimationEvent evt)
    {
        if (EventPreProcess(RegularWindUpA_End, evt) == false)
        {
            return;
        }

        if (_EC.RegularWindUp_A_EndAnimEvent != null)
        {
            _EC.RegularWindUp_A_EndAnimEvent(evt);
        }
    }

    /// <summary>
    /// The event named RegularAttack_End raises the A-variant delegate; RegularAttackB_End raises
    /// the B-variant one.
    /// </summary>
    private void RegularAttack_End(AnimationEvent evt)
    {
        if (EventPreProcess(RegularAttack_End, evt) == false)
        {
            return;
        }

        if (_EC.RegularAttack_A_EndAnimEvent != null)
        {
            _EC.RegularAttack_A_EndAnimEvent(evt);
        }
    }

    private void RegularAttackB_End(AnimationEvent evt)
    {
        if (EventPreProcess(RegularAttackB_End, evt) == false)
        {
            return;
        }

        if (_EC.RegularAttack_B_EndAnimEvent != null)
        {
            _EC.RegularAttack_B_EndAnimEvent(evt);
        }
    }

    /// <summary>
    /// Listeners hear the parry end first, then the enemy takes the player's attack damage scaled
    /// by its own DmgFromNormal multiplier.
    /// </summary>
    private void GetParried_End(AnimationEvent evt)
    {
        if (EventPreProcess(GetParried_End, evt) == false)
        {
            return;
        }

        if (_EC.GetParriedInA_EndAnimEvent != null)
        {
            _EC.GetParriedInA_EndAnimEvent(evt);
        }

        float dmgMul = EnemyDataMgr.Instance.dic_EnemyData[_EC.EnemyID].DmgFromNormal;
        // The int cast truncates toward zero: 25 attack damage times a 0.3 multiplier is 7.5,
        // applied as 7.
        int dmg = (int)(PlayerCtrlPhase4.Instance.PimmAttackDamage * dmgMul);
        // SpecialAbilityCheck gets the damage by ref with eEnemyType.LARGE and may change it
        // before ReduceHP uses it.
        _EC.SpecialAbilityCheck(eEnemyType.LARGE, ref dmg);
        _EC.SetDamageLabel(eDamageLabelType.NORMAL);
        _EC.EnemyHPCtrl.ReduceHP(dmg, 0);
    }

    /// <summary>
    /// Has no work after the gate.
    /// </summary>
    private void GetThrowedB_End(AnimationEvent evt)
    {
        if (EventPreProcess(GetThrowedB_End, evt) == false)
        {
            return;
        }
    }

    /// <summary>
    /// Takes the first enemy in the manager's execution list, kills it with BeExecuteToDead, then
    /// removes it, so entries are handled in list order; the list needs at least one entry.
    /// </summary>
    private void NewExecutionEnd(AnimationEvent evt)
    {
        if (EventPreProcess(NewExecutionEnd, evt) == false)
        {
            return;
        }
        PrototypePhase4Manager.Instance.LstEnemyToExcu[0].BeExecuteToDead();
        PrototypePhase4Manager.Instance.LstEnemyToExcu.RemoveAt(0);
    }

    /// <summary>
    /// Resolves the moment an enemy attack lands: nothing happens if the player is already dead, a
    /// push-and-counter deflect replaces the hit when it applies, and otherwise the normal hit
    /// delegate fires.
    /// </summary>
    private void HitPimm(AnimationEvent evt)
    {
        if (EventPreProcess(HitPimm, evt) == false)
        {
            return;
        }
        if (PlayerCtrlPhase4.Instance.PimmHPCtrl.IsDead())
        {
            return;
        }

        // The deflect applies only when this enemy's locator state is Inner and the player is in
        // PimPushAndCounterInA at the moment of impact.
        if (_EC.NowLocatorState == eEnemyLocatorStatePh4.Inner && PlayerCtrlPhase4.Instance.IsInState<PimPushAndCounterInA>())
        {
            PlayerCtrlPhase4.Instance.AM.SetBool(HashIDs.FailAttack, false);
            // The enemy's P&C_ActiveDeflect clip starts at the player's current normalized time,
            // so both animations stay at the same point.
            float normTime = PlayerCtrlPhase4.Instance.AM.GetFloat(HashIDs.NormalizedTime);
            _EC.AM.Play("P&C_ActiveDeflect", 0, normTime);

            // Past 0.4 of the player's clip, the rig slash effects start part-way through: at
            // normTime 0.7 each one plays from 0.3.
            if (normTime > 0.4f)
            {
                GameObject[] rigEffs = PlayerRigParticles.GetEffects(HamsterdamDefine.RE_PUSH_AND_COUNTER);
                if (rigEffs != null)
                {
                    //算起始特效要被調整的時間
                    foreach (GameObject rigEff in rigEffs)
                    {
                        rigEff.SetActive(true);
                        Animator effAnim = rigEff.GetComponentInChildren<Animator>();
                        effAnim.Play("Effect_P&C_DeflectSlash", 0, 1 - normTime);
                    }
                }
            }


            CameraCtrl.Get().SetAnimationCamera(0);
            CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoPushAndCounter);
            // Returning here means IsAbleToPushCounterInA and ToGetHit stay unchanged and
            // HitPimmAnimEvent is not raised for a deflected hit.
            return;
        }

        // Closes the window that EnablePushAndCounterInA opened once the hit has gone through.
        _EC.IsAbleToPushCounterInA = false;
        _EC.AM.SetBool(HashIDs.ToGetHit, false);

        if (_EC.HitPimmAnimEvent != null)
        {
            _EC.HitPimmAnimEvent(evt);
        }
    }

    /// <summary>
    /// Applies the blocking attack's damage to the player, schedules the next DoBlockAttack and
    /// resets the blocking disarm progress and meter.
    /// </summary>
    private void BlockingAtkDamage(AnimationEvent evt)
    {
        if (EventPreProcess(BlockingAtkDamage, evt) == false)
        {
            return;
        }

        // 敵人的這個動作會傷到 pim
        int dmg = EnemyDataMgr.Instance.dic_EnemyData[_EC.EnemyID].NormalDmg;

        // Each buff multiplies only when positive, so 0 means inactive rather than zero damage;
        // the cast truncates after each step: 20 times 0.5 gives 10, then times 1.2 gives 12.
        if (PlayerCtrlPhase4.Instance.ReduceDmgFromBlockingPushBuff > 0f)
        {
            dmg = (int)(dmg * PlayerCtrlPhase4.Instance.ReduceDmgFromBlockingPushBuff);
        }

        if (PlayerCtrlPhase4.Instance.EffectAllDamageBuff > 0f)
        {
            dmg = (int)(dmg * PlayerCtrlPhase4.Instance.EffectAllDamageBuff);
        }
        // In stage "StageTut2-1_1" the hit still runs its full flow but deals 0 damage.
        if (StageDataMgr.Instance.NowStageID == "StageTut2-1_1")
        {
            dmg = 0;
        }
        PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(dmg, 0);

        // Unity's float Random.Range picks a delay between the parameter min and max, both ends
        // included.
        float nextTime =
            Random.Range(
                HamsterdamParameter.Instance.UsingParam.SecToTriggerBlockingAtk_Min,
                HamsterdamParameter.Instance.UsingParam.SecToTriggerBlockingAtk_Max
                );

        // Every stage whose ID starts with "StageTut2-1" uses a fixed 10-second delay instead of
        // the random one.
        nextTime = StageDataMgr.Instance.NowStageID.StartsWith("StageTut2-1") ? 10f : nextTime;
        // Any pending DoBlockAttack call on this object is removed before the new one is set.
        this.RemoveDelayCall(_EC.DoBlockAttack);
        this.SetDelayCall(nextTime, _EC.DoBlockAttack);

        // The animator float, the controller field and the meter fill are reset together so all
        // three agree on a fresh block.
        _EC.AM.SetFloat(HashIDs.MedBlockingDisarmedProgress, 0.0f);
        _EC.BlockingDisarmedProgress = 0f;
        _EC.BlockingProgress.fillAmount = 1f;

        TutorialMgr.Instance.ResetChargeAttackCountUI();
    }

    /// <summary>
    /// Same damage math as BlockingAtkDamage, without rescheduling the next block attack or
    /// resetting progress.
    /// </summary>
    private void BlockingPushDamage(AnimationEvent evt)
    {
        if (EventPreProcess(BlockingPushDamage, evt) == false)
        {
            return;
        }

        int dmg = EnemyDataMgr.Instance.dic_EnemyData[_EC.EnemyID].NormalDmg;

        if (PlayerCtrlPhase4.Instance.ReduceDmgFromBlockingPushBuff > 0f)
        {
            dmg = (int)(dmg * PlayerCtrlPhase4.Instance.ReduceDmgFromBlockingPushBuff);
        }

        if (PlayerCtrlPhase4.Instance.EffectAllDamageBuff > 0f)
        {
            dmg = (int)(dmg * PlayerCtrlPhase4.Instance.EffectAllDamageBuff);
        }
        if (StageDataMgr.Instance.NowStageID == "StageTut2-1_1")
        {
            dmg = 0;
        }
        PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(dmg, 0);
    }

    /// <summary>
    /// Opens the push-and-counter window without the gate; HitPimm closes it again when a hit
    /// lands.
    /// </summary>
    private void EnablePushAndCounterInA(AnimationEvent evt)
    {
        _EC.IsAbleToPushCounterInA = true;
    }

    /// <summary>
    /// After the gate, BrickDetect creates a projectile, passing this enemy's controller.
    /// </summary>
    private void CreateProjectile(AnimationEvent evt)
    {
        if (EventPreProcess(CreateProjectile, evt) == false)
        {
            return;
        }
        BrickDetect.Instance.CreateProjectile(_EC);
    }

    /// <summary>
    /// After the gate, BrickDetect throws the garbage can; no enemy is passed.
    /// </summary>
    private void ThrowGarbageCan(AnimationEvent evt)
    {
        if (EventPreProcess(ThrowGarbageCan, evt) == false)
        {
            return;
        }

        BrickDetect.Instance.ThrowGarbageCan();
    }

    /// <summary>
    /// Ungated: starts the controller's death fade-out.
    /// </summary>
    private void DeadShow(AnimationEvent evt)
    {
        _EC.DieFadeOut();
    }

    /// <summary>
    /// Ungated: calls the controller's TransitionEndProcess.
    /// </summary>
    private void TransitionEnd(AnimationEvent e)
    {
        _EC.TransitionEndProcess();
    }

    private void TryAddDebuffOnPlayer(AnimationEvent e)
    {
        // eDebuffType.NONE applies nothing to the player.
        if (EnemyDataMgr.Instance.dic_EnemyData[_EC.EnemyID].DebuffType != eDebuffType.NONE)
        {
            // Type, strength and duration all come from the same enemy data entry and go to the
            // player's GetPoison.
            EnemyData enemyData = EnemyDataMgr.Instance.dic_EnemyData[_EC.EnemyID];
            PlayerCtrlPhase4.Instance.GetPoison(
                enemyData.DebuffType, enemyData.DebuffStrength, enemyData.DebuffDuration
                );
        }
    }

    /// <summary>
    /// Any of three switches allows a drop: the menu's test flag, the stage's goodie bag setting,
    /// or the named test level being loaded.
    /// </summary>
    private void EnemyTrySpawnGoodieBag(AnimationEvent e)
    {
        if (SceneMenuMgr.Instance.testGoodieBag || StageDataMgr.Instance.GetEnableGoodieBag() || Application.loadedLevelName == "CoreMechanicPhase4_testAnimation")
        {
            // pim 開 gamepad debug options 的 PIM NO GOODIE BAG 會讓本次 enemy 死掉後戦利品不會產生
            if (PlayerCtrlPhase4.Instance.NoGoodieBags)
            {
                return;
            }
            float chance = HamsterdamParameter.Instance.UsingParam.GoodieBagParameter.SpawnChanceFromDeadEnemy;
            // Random.value lies in 0 to 1, so with a chance of 0.25 a bag drops when the roll is
            // 0.75 or more.
            if (Random.value >= 1f - chance)
            {
                float life = HamsterdamParameter.Instance.UsingParam.GoodieBagParameter.LifeTimeOfOnDeathGoodieBag;
                // GoodieBagsStayLonger doubles the bag's lifetime, for example from 8 to 16
                // seconds.
                life = PlayerCtrlPhase4.Instance.GoodieBagsStayLonger ? life * 2 : life;

                // Unit vector from the enemy's root toward the player; when the two positions
                // coincide it becomes zero and the bag spawns at the root.
                Vector3 vGoodieV2Pos = (PlayerCtrlPhase4.Instance.transform.position - _animator.rootPosition).normalized;

                // The bag is placed 5 units from the enemy's root toward the player.
                GoodieBagV2Ctrl goodieBagCtrl = PrototypePhase4Manager.Instance.DoGoodieBagV2(_animator.rootPosition + vGoodieV2Pos * 5f);
                goodieBagCtrl.AutoDestroyTimer = life;

            }
        }
    }

    /// <summary>
    /// The controller lowers the player's HP first; then, only under the TEST_ANIMATION or
    /// PROTOTYPE_PHASE_4 strategies, HP at or below 0 switches to the animation camera and fires
    /// its DoBeKO trigger.
    /// </summary>
    private void ReducePimmHpProcess(AnimationEvent e)
    {
        _EC.DoReducePimmHpProcess();
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_ANIMATION
            || GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.PROTOTYPE_PHASE_4)
        {
            if (PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP <= 0)
            {
                CameraCtrl.Get().SetAnimationCamera(0.1f);
                CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoBeKO);
            }
        }
    }

    /// <summary>
    /// Ungated override: plays the one-shot sound named by the event's string, passing the
    /// controller as the second argument.
    /// </summary>
    protected override void FMOD_PlayOneShot(AnimationEvent e)
    {
        FMODAudioManager.Get().PlayOneShot(e.stringParameter, _EC);
    }

    /// <summary>
    /// Registers the telegraph now and registers a StateChangeCallbackManager callback for
    /// _animator that unregisters it.
    /// </summary>
    private void OpenAutoSpecialTelegraph(AnimationEvent e)
    {
        if (EventPreProcess(OpenAutoSpecialTelegraph, e) == false)
        {
            return;
        }
        UITelegraph.Register(_EC);
        StateChangeCallbackManager.Get().Register(_animator, () =>
        {
            UITelegraph.UnRegister(_EC);
        });
    }

    private void OpenAutoAnimeLineEffect(AnimationEvent e)
    {
    }

    /// <summary>
    /// Ungated: turns on the player's push-and-counter rig effects.
    /// </summary>
    private void PlayPimPushAndCounterRigEffect(AnimationEvent e)
    {
        PlayerRigParticles.ActivateEffects(HamsterdamDefine.RE_PUSH_AND_COUNTER);
    }

    private void PlayReadyToInteractiveHint(AnimationEvent e)
    {
        if (EventPreProcess(PlayReadyToInteractiveHint, e) == false)
        {
            return;
        }
        // Requires the event string to be valid JSON, since it is parsed before anything else.
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(e.stringParameter);

        string effName = jd.ContainsKey("customEffect") ? (string)jd["customEffect"] : HamsterdamDefine.ME_OUTLINE_COLOR_CHANGE_TEST;

        MaterialEffects enemyME = null;
        MaterialEffect enemyInnderAdditiveME = null;

        // The MaterialEffects is read from the same object as _EC.AM; the inner additive effect is
        // reset to progress 0 and then played forward.
        enemyME = _EC.AM.GetComponent<MaterialEffects>();
        enemyInnderAdditiveME = enemyME.GetMaterialEffect(HamsterdamDefine.ME_INNER_ADDITIVE);
        enemyInnderAdditiveME.SetProgressValue(0);
        enemyInnderAdditiveME.PlaySimpleForward();
    }

    /// <summary>
    /// Ungated; optional "scale" defaults to 1 and "offSet" to 0, so {"scale":2} plays the outer
    /// outline at scale 2 with offset 0.
    /// </summary>
    private void PlayOutlineMaterialEffect(AnimationEvent e)
    {
        JsonData jd = JsonMapper.ToObject(e.stringParameter);
        float scale = jd.ContainsKey("scale") ? (float)jd["scale"] : 1.0f;
        float offSet = jd.ContainsKey("offSet") ? (float)jd["offSet"] : 0.0f;
        _EC.PlayNormalizedTimeEffect(HamsterdamDefine.ME_OUTER_OUTLINE, scale, offSet);
    }

    private void PlayCounterStateEffect(AnimationEvent e)
    {
        // The manager flag is checked before the gate, so with it off EventPreProcess never sees
        // this event.
        if (PrototypePhase4Manager.Instance.UsingSpecialCounterOfEnemy == false)
        {
            return;
        }

        if (EventPreProcess(PlayCounterStateEffect, e) == false)
        {
            return;
        }

        JsonData jd = JsonMapper.ToObject(e.stringParameter);

        // The "name" key is required and selects which material effect plays; without it a warning
        // is logged and nothing happens.
        if (!jd.ContainsKey("name"))
        {
            Debug.LogWarning("PlayCounterStateEffect: json doesn't have 'name' field.");
            return;
        }
        MaterialEffects mes = _animator.GetComponent<MaterialEffects>();

        var me = mes.GetMaterialEffect((string)jd["name"]);
        if (me != null)
        {
            me.PlaySimpleForward();
        }

        // With "autoRemove" true, a StateChangeCallbackManager callback for _animator resets the
        // effect's material; the default is false.
        bool autoRemove = jd.ContainsKey("autoRemove") ? (bool)jd["autoRemove"] : false;

        if (autoRemove)
        {
            StateChangeCallbackManager.Get().Register(_animator, () =>
            {
                me.ResetMaterial();
            });
        }
    }

    private void ShowDummyBottleBroken(AnimationEvent e)
    {
        EnemyEquipments equip = _EC.GetEquipments();
    }


    private void ShowDummyBottle(AnimationEvent e)
    {

    }


    private void DummyBottleBrokenDeadShow(AnimationEvent e)
    {

    }

    /// <summary>
    /// Ungated: activates the current hand weapon.
    /// </summary>
    private void ActiveCurrentHandWeapon(AnimationEvent e)
    {
        _EC.GetEquipments().HandWeapons.ActiveCurrentEquipment();
    }

    private void ShowSmlBottle(AnimationEvent e)
    {
        // BreakWeopon runs its own gate; if that gate declines, the level is left alone but the
        // bottle below still appears.
        BreakWeopon(e);

        // Only SMALL enemies get the complete champagne bottle in hand.
        if (_EC.EnemyType == eEnemyType.SMALL)
        {
            EnemyEquipments equip = _EC.GetEquipments();
            equip.HandWeapons.ActiveEquipment(eEnemyEquipmentType.SMALL_COMPLETE_CHAMPANE_BOTTLE);
        }
    }

    /// <summary>
    /// Has no work after the gate.
    /// </summary>
    private void SetLrgArmor(AnimationEvent e)
    {
        if (EventPreProcess(SetLrgArmor, e) == false)
        {
            return;
        }
    }

    /// <summary>
    /// Lowers CurrentLevel by one with a floor of 0: 2 becomes 1, while 0 stays 0.
    /// </summary>
    private void DecreaseEnemyLevel()
    {
        _EC.CurrentLevel = _EC.CurrentLevel - 1 < 0 ? 0 : _EC.CurrentLevel - 1;
    }

    /// <summary>
    /// Gated event wrapper; BreakWeopon calls the parameterless overload directly instead.
    /// </summary>
    private void DecreaseEnemyLevel(AnimationEvent e)
    {
        if (EventPreProcess(DecreaseEnemyLevel, e) == false)
        {
            return;
        }
        DecreaseEnemyLevel();
    }

    /// <summary>
    /// Apart from the gate, breaking the weapon only lowers the enemy's level by one, floored at 0.
    /// </summary>
    private void BreakWeopon(AnimationEvent e)
    {
        if (EventPreProcess(BreakWeopon, e) == false)
        {
            return;
        }
        DecreaseEnemyLevel();
    }

    /// <summary>
    /// After the gate, the controller takes out its weapon.
    /// </summary>
    private void ShowWeapon(AnimationEvent e)
    {
        if (EventPreProcess(ShowWeapon, e) == false)
        {
            return;
        }
        _EC.TakeOutWeapon();
    }

    /// <summary>
    /// Switches the enemy into its blocking display and schedules the next block attack, unless the
    /// player is in last-hit slow motion or is executing this very enemy.
    /// </summary>
    private void ActiveBlockingIcon(AnimationEvent e)
    {
        if (EventPreProcess(ActiveBlockingIcon, e) == false)
        {
            return;
        }

        if (PlayerCtrlPhase4.Instance.IsDoingLastHitSlowMotion)
        {
            return;
        }

        if (PlayerCtrlPhase4.Instance.IsInState<PimExecution>()
            && PrototypePhase4Manager.Instance.CurrentTargetEnemy == _EC)
        {
            return;
        }

        // Clearing IsInBlockingEnter here stops SMLEnterBlockingEffect from playing its effect
        // after this point.
        _EC.AM.SetBool(HashIDs.IsInBlockingEnter, false);

        _EC.BlockingDisarmedProgress = 0f;
        _EC.BlockingProgress.fillAmount = 1f;
        _EC.SetBlockingIconVisible(true);
        // The blocking icon is shown and the HP bar group hidden together, so only one of the two
        // is visible.
        _EC.Grp_HPBar.SetActive(false);

        float nextTime =
            Random.Range(HamsterdamParameter.Instance.UsingParam.SecToTriggerBlockingAtk_Min,
            HamsterdamParameter.Instance.UsingParam.SecToTriggerBlockingAtk_Max);

        // The same scheduling as BlockingAtkDamage: a random delay, replaced by a fixed 10 seconds
        // in stages starting with "StageTut2-1".
        nextTime = StageDataMgr.Instance.NowStageID.StartsWith("StageTut2-1") ? 10f : nextTime;
        this.RemoveDelayCall(_EC.DoBlockAttack);
        this.SetDelayCall(nextTime, _EC.DoBlockAttack);

        if (StageDataMgr.Instance.NowStageID == "StageTut2-1_1")
        {
            // In stage "StageTut2-1_1" the small and medium blockers always lock the next attack,
            // while the large blocker locks it only when LstEnemySet does not hold exactly one
            // entry.
            if (((_EC.EnemyID == "Tut_2-1_BlockLrg") && PrototypePhase4Manager.Instance.LstEnemySet.Count != 1)
                || (_EC.EnemyID == "Tut_2-1_BlockSml")
                || (_EC.EnemyID == "Tut_2-1_BlockMed"))
            {
                TutorialMgr.Instance.LockNextEnemyAttack = true;
            }
        }
    }

    /// <summary>
    /// Plays the once effect only while IsInBlockingEnter is still true, which ends once
    /// ActiveBlockingIcon has cleared it.
    /// </summary>
    private void SMLEnterBlockingEffect(AnimationEvent e)
    {
        if (_EC.AM.GetBool(HashIDs.IsInBlockingEnter))
        {
            PlayOnceEffect(e);
        }
    }
    private void OpenValidHitWindow(AnimationEvent e)
    {
        if (EventPreProcess(OpenValidHitWindow, e) == false)
        {
            return;
        }

        EnemyEquipments equip = _EC.GetEquipments();
        // Expects a current hand equipment whose parent has a child named "BottleTrailEffect"; the
        // trail is shown while the hit window is open.
        GameObject OBJ_bottleEffect = equip.HandWeapons.GetCurrentEquipment().transform.parent.transform.Find("BottleTrailEffect").gameObject;
        OBJ_bottleEffect.SetActive(true);
    }

    private void CloseValidHitWindow(AnimationEvent e)
    {
        if (EventPreProcess(CloseValidHitWindow, e) == false)
        {
            return;
        }
        EnemyEquipments equip = _EC.GetEquipments();
        // Looks up the same "BottleTrailEffect" object as OpenValidHitWindow and hides it.
        GameObject OBJ_bottleEffect = equip.HandWeapons.GetCurrentEquipment().transform.parent.transform.Find("BottleTrailEffect").gameObject;
        OBJ_bottleEffect.SetActive(false);
    }

    /// <summary>
    /// Ungated; logs and deactivates every hand equipment only when GetEquipments returns one.
    /// </summary>
    private void DeactiaveAllEquipments(AnimationEvent e)
    {
        EnemyEquipments equip = _EC.GetEquipments();
        if (equip != null)
        {
            Debug.Log("DeactiaveAllEquipments");
            equip.HandWeapons.DeactiaveAllEquipments();
        }
    }

    private void HideBottleAndSwitchToDummy(AnimationEvent e)
    {
        if (EventPreProcess(HideBottleAndSwitchToDummy, e) == false)
        {
            return;
        }

        // Acts only while ArmedState is above 0 and a current weapon exists.
        if (_EC.ArmedState > 0)
        {
            GameObject currentWeapon = _EC.GetEquipments().HandWeapons.GetCurrentEquipment();
            if (currentWeapon != null)
            {
                // Takes a dummy from the pool and puts it at the POSITION_A locator with zero
                // local position and rotation.
                GameObject dummy = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.SML_BLOCKING_DUMMY_WEAPONS, false);
                dummy.transform.SetParent(LocatorManager.Get().GetLocator(eLocatorType.POSITION_A));
                dummy.transform.localPosition = Vector3.zero;
                dummy.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
        }
    }

    /// <summary>
    /// Boss handlers below search the animator's parents for their controller type and ignore the
    /// event when it is absent.
    /// </summary>
    private void Boss001_ShowProjectileInHand(AnimationEvent e)
    {
        Boss001ProjectileThrowerCtrl boss001Ctrl = _animator.GetComponentInParent<Boss001ProjectileThrowerCtrl>();

        if (boss001Ctrl == null)
        {
            return;
        }

        boss001Ctrl.ShowProjectileOnHand();
    }

    /// <summary>
    /// Tells the Boss001 thrower to throw, if one is found in the parents.
    /// </summary>
    private void Boss001_DoThrowProjectile(AnimationEvent e)
    {
        Boss001ProjectileThrowerCtrl boss001Ctrl = _animator.GetComponentInParent<Boss001ProjectileThrowerCtrl>();

        if (boss001Ctrl == null)
        {
            return;
        }

        boss001Ctrl.DoThrow();
    }
    /// <summary>
    /// Tells the Boss002 phase-two controller that its car attack is complete.
    /// </summary>
    private void EnemyCarAttackComplete(AnimationEvent e)
    {
        Boss002Phase002EnemyCtrl boss002Ctrl = _animator.GetComponentInParent<Boss002Phase002EnemyCtrl>();

        if (boss002Ctrl == null)
        {
            return;
        }

        boss002Ctrl.DoAttackComplete();
    }

    /// <summary>
    /// Deactivates the phase-two boss object instead of destroying it, unlike
    /// DestroyBoss02Ph02Enemy.
    /// </summary>
    private void SpinOutComplete(AnimationEvent e)
    {
        Boss002Phase002EnemyCtrl boss002Ctrl = _animator.GetComponentInParent<Boss002Phase002EnemyCtrl>();

        if (boss002Ctrl == null)
        {
            return;
        }

        boss002Ctrl.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns on the particles of the phase-two controller's PositionConstraint, then activates that
    /// object itself.
    /// </summary>
    private void Boss02Ph02_PlaySpintOutSmokeEffect(AnimationEvent e)
    {
        Boss002Phase002EnemyCtrl boss002Ctrl = _animator.GetComponentInParent<Boss002Phase002EnemyCtrl>();

        if (boss002Ctrl == null)
        {
            return;
        }

        boss002Ctrl.PositionConstraint.SetParticleActive(true);
        boss002Ctrl.PositionConstraint.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reports the car hit through the Boss002 phase-three controller.
    /// </summary>
    private void EnemyHitMarlo(AnimationEvent e)
    {
        Boss002Phase003EnemyCtrl boss002Ctrl = _animator.GetComponentInParent<Boss002Phase003EnemyCtrl>();

        if (boss002Ctrl == null)
        {
            return;
        }

        boss002Ctrl.CarHitMarlo();
    }

    /// <summary>
    /// Destroys the whole GameObject that holds the Boss002Phase003EnemyCtrl.
    /// </summary>
    private void DestroyBoss02Ph02Enemy(AnimationEvent e)
    {
        Boss002Phase003EnemyCtrl boss002Ctrl = _animator.GetComponentInParent<Boss002Phase003EnemyCtrl>();

        if (boss002Ctrl == null)
        {
            return;
        }

        Destroy(boss002Ctrl.gameObject);
    }

    /// <summary>
    /// Shows the projectile in hand through the Boss002 phase-three controller.
    /// </summary>
    private void ShowProjectileInHand(AnimationEvent e)
    {
        Boss002Phase003EnemyCtrl boss002Ctrl = _animator.GetComponentInParent<Boss002Phase003EnemyCtrl>();

        if (boss002Ctrl == null)
        {
            return;
        }

        boss002Ctrl.ShowProjectileOnHand();
    }

    /// <summary>
    /// Makes the Boss002 phase-three controller throw its projectile.
    /// </summary>
    private void DoRunnerBossThrowProjectile(AnimationEvent e)
    {
        Boss002Phase003EnemyCtrl boss002Ctrl = _animator.GetComponentInParent<Boss002Phase003EnemyCtrl>();

        if (boss002Ctrl == null)
        {
            return;
        }

        boss002Ctrl.ThrowProjectile();
    }

    /// <summary>
    /// Activates every mesh and trail renderer through the Boss002 phase-three controller.
    /// </summary>
    private void Boss002Ph03_ActivateMeshAndTrailRender(AnimationEvent e)
    {
        Boss002Phase003EnemyCtrl boss002Ctrl = _animator.GetComponentInParent<Boss002Phase003EnemyCtrl>();

        if (boss002Ctrl == null)
        {
            return;
        }

        boss002Ctrl.ActivateAllMeshAndTrailRender();
    }

    /// <summary>
    /// The same smoke setup as Boss02Ph02_PlaySpintOutSmokeEffect, but on the phase-three
    /// controller.
    /// </summary>
    private void Boss02Ph03_PlaySpintOutSmokeEffect(AnimationEvent e)
    {
        Boss002Phase003EnemyCtrl boss002Ctrl = _animator.GetComponentInParent<Boss002Phase003EnemyCtrl>();

        if (boss002Ctrl == null)
        {
            return;
        }

        boss002Ctrl.PositionConstraint.SetParticleActive(true);
        boss002Ctrl.PositionConstraint.gameObject.SetActive(true);
    }

    #region 小台專屬
    /// <summary>
    /// After the gate, fires the player's DoTIAAttackFail trigger.
    /// </summary>
    private void Temp_DoPushAndCounterFail(AnimationEvent e)
    {
        if (EventPreProcess(Temp_DoPushAndCounterFail, e) == false)
        {
            return;
        }

        PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.DoTIAAttackFail);
    }

    /// <summary>
    /// Ungated; optional "AtTheEnd" (default false) decides between opening the pattern now and
    /// deferring it to a StateChangeCallbackManager callback for _animator.
    /// </summary>
    private void OpenPushAndCounterIAPattern(AnimationEvent e)
    {
        JsonData jd = JsonMapper.ToObject(e.stringParameter);
        bool atTheEnd = jd.ContainsKey("AtTheEnd") ? (bool)jd["AtTheEnd"] : false;
        if (atTheEnd)
        {
            StateChangeCallbackManager.Get().Register(_animator, () =>
            {
                _EC.OpenTIAPattern();
            });
        }
        else
        {
            _EC.OpenTIAPattern();
        }

    }
    #endregion

    #region EP1 Test
    private void Test_PimThrow(AnimationEvent e)
    {
    }

    private void Test_PimParry(AnimationEvent e)
    {
    }

    private void Test_PimBreak(AnimationEvent e)
    {
    }
    #endregion

    /// <summary>
    /// Turns the counter stance on now and registers a callback for _animator that turns it back
    /// off.
    /// </summary>
    private void SetAutoEnableInCounterStance(AnimationEvent evt)
    {
        if (EventPreProcess(SetAutoEnableInCounterStance, evt) == false)
        {
            return;
        }

        _EC.IsInCounterStance = true;

        StateChangeCallbackManager.Get().Register(_animator, () =>
        {
            _EC.IsInCounterStance = false;
        });
    }

    private void SetEnableToBeCounter(AnimationEvent evt)
    {
        if (EventPreProcess(SetEnableToBeCounter, evt) == false)
        {
            return;
        }

        // The special-attack pattern opens only when no pattern is already running and this enemy
        // is the manager's SpeciakAttackEnemy; the flag below is set either way.
        if (UIIAPatterns.Get().HasPatternRunning() == false &&
            _EC == PrototypePhase4Manager.Instance.SpeciakAttackEnemy)
        {
            _EC.OpenSpecialAttackIAPattern();
        }

        _EC.IsAbleToBeCounter = true;
    }
    /// <summary>
    /// Clears the flag only; a pattern opened by SetEnableToBeCounter is not closed here.
    /// </summary>
    private void SetDisableToBeCounter(AnimationEvent evt)
    {
        if (EventPreProcess(SetDisableToBeCounter, evt) == false)
        {
            return;
        }

        _EC.IsAbleToBeCounter = false;
    }

    private void MiniBoss001_DoPimCelebrating(Animation e)
    {

        // After a one-second delay call, the player and the camera both get DoCelebrate, and the
        // camera's IsFirstBossStages bool is set before its trigger fires.
        this.SetDelayCall(1.0f, () =>
        {
            PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.DoCelebrate);
            CameraCtrl.Get().SetAnimationCamera(0.1f);
            CameraCtrl.Get().Animator.SetBool("IsFirstBossStages", true);
            CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoCelebrate);
        });
    }

    /// <summary>
    /// Ungated; asks the MiniBoss001Ctrl singleton to turn on its ending particles.
    /// </summary>
    private void MiniBoss001_EnableEndingParticle(AnimationEvent e)
    {
        MiniBoss001Ctrl.Get().EnableEndingParticleEffect();
    }
}
