/*
 * Receives animation events from the Animator on this GameObject and turns them into gameplay
 * actions: forwarding hit and chain events to subscribers, setting animator parameters, playing
 * rig effects, timing slow motion and stepping enemies through attack, dodge, hit and execution
 * via shared singletons. Most handlers parse a JSON object from the event's string parameter, and
 * several pass it first to ProcessStateExitCallback, which schedules a follow-up for when a named
 * state is left. That follow-up runs through InvokeJsonCallback, which calls the private method
 * named "Do" plus the JSON "foo" value, so the Do* methods are the JSON-callable forms of the
 * handlers.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// RequireComponent guarantees that the GetComponent fallback in Awake finds an Animator on this
/// GameObject.
/// </summary>
[RequireComponent(typeof(Animator))]
public class ActionEventManager : MonoBehaviour
{
    public event System.Action<Animator, AnimationEvent> willHit; // 即将造成伤害（特效，震动），类似M4中的HitEvent。
    public event System.Action<Animator, AnimationEvent> chainBroken; // 将被打断（Chain不可继续），类似M4中的CancelableChainEvent。
    public event System.Action<Animator, AnimationEvent> hitCurrentEnemyInsideCallback; // 真正造成伤害

    /// <summary>
    /// Joined to the JSON "foo" name in InvokeJsonCallback, so {"foo":"DisableSlowMotion"} resolves
    /// to DoDisableSlowMotion.
    /// </summary>
    private const string CALLBACK_PREFIX = "Do";

    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Pending delayed call that ends the current slow motion; it is kept so that a new
    /// EnableSlowMotion or DoDisableSlowMotion can kill it before it fires.
    /// </summary>
    private Tween _slowMoTween;



    private void Awake()
    {
        // A reference assigned in the Inspector wins; otherwise the Animator required on this
        // GameObject is used.
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
    }

    private void OnDestroy()
    {
        // Dropping every subscriber stops handlers from reaching listeners after this component is
        // gone and lets those listeners be collected.
        willHit = null;
        chainBroken = null;
        _animator = null;

        hitCurrentEnemyInsideCallback = null;
    }

    // 调试时输出字符串参数。
    private void DebugLog(AnimationEvent evt)
    {
        UnityEngine.Debug.Log(evt.stringParameter);
    }

    // 调用名称为jsonData["foo"]的方法，参数为jsonData["params"]。
    private void InvokeJsonCallback(JsonData json)
    {
        // Without a method name there is nothing to dispatch; "params" is optional and stays null
        // when absent.
        if (!json.ContainsKey("foo"))
        {
            UnityEngine.Debug.LogWarning("InvokeJsonCallback: doesn't have 'foo' field");
            return;
        }

        var param = (JsonData)null;

        if (json.ContainsKey("params"))
        {
            param = (JsonData)json["params"];
        }

        var methodName = CALLBACK_PREFIX + (String)json["foo"];
        var type = this.GetType();
        // Only non-public instance methods are searched, and the target is invoked with exactly
        // one argument (the params JsonData or null), so it has to be a private Do* method of this
        // class taking a single JsonData parameter.
        var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic);

        if (method != null)
        {
            // Any failure while binding or running the target is logged as a warning instead of
            // breaking out of the animation event.
            try { method.Invoke(this, new object[] { param }); } catch (Exception e) { UnityEngine.Debug.LogWarning(e.Message); }
        }
        else
        {
            UnityEngine.Debug.LogWarning("InvokeJsonCallback: null method " + methodName);
        }
    }

    /// <summary>
    /// Animation event whose only work is registering an exit callback described by the JSON string
    /// parameter.
    /// </summary>
    private void AddStateExitCallback(AnimationEvent e)
    {
        var json = JsonMapper.ToObject(e.stringParameter);

        ProcessStateExitCallback(e, json);
    }

    private void ProcessStateExitCallback(AnimationEvent e, JsonData json)
    {
        // Events without an "exit" action need nothing scheduled and return silently; "state" is
        // required because the exit hook is keyed by state name.
        if (!json.ContainsKey("exit"))
        {
            return;
        }

        if (!json.ContainsKey("state"))
        {
            UnityEngine.Debug.LogWarning("Because Unity is lazy, we need to assign the state name manually to set exit callback");
            return;
        }

        // Layer defaults to 0. Example:
        // {"state":"Attack01","layer":1,"exit":{"foo":"DisableSlowMotion"}} registers, for
        // Attack01 on layer 1, a call that later runs DoDisableSlowMotion with null params.
        var layer = json.ContainsKey("layer") ? (int)json["layer"] : 0;
        var state = (String)json["state"];

        // The lambda captures the whole json, so json["exit"] is read only when the transition
        // starts, and that exit object goes to InvokeJsonCallback as its own JSON.
        _animator.AddNextTransitionStartEvent(layer, state, () => { InvokeJsonCallback(json["exit"]); });
    }

    /// <summary>
    /// 水晶人
    /// </summary>
    private void HitEventHandler(AnimationEvent evt)
    {
        // Subscribers are only notified while the Animator reference is set; after OnDestroy
        // clears it, this check fails.
        if (_animator != null && willHit != null)
        {
            willHit(_animator, evt);
        }
    }

    /// <summary>
    /// 水晶人
    /// </summary>
    private void ChainBreakEventHandler(AnimationEvent evt)
    {
        if (_animator != null && chainBroken != null)
        {
            chainBroken(_animator, evt);
        }
    }

    /// <summary>
    /// 改变部分Renderer的特效
    /// 水晶人，逃
    /// </summary>
    private void ActivatePlayerRigEffect(AnimationEvent evt)
    {
        // Any exit callback is registered before the effect starts; the "name" key is read without
        // a presence check.
        var json = JsonMapper.ToObject(evt.stringParameter);

        ProcessStateExitCallback(evt, json);

        PlayerRigParticles.ActivateEffects((string)json["name"]);
    }

    /// <summary>
    /// 移除上面的Renderer的特效
    /// 水晶人，逃
    /// </summary>
    private void DeactivatePlayerRigEffect(AnimationEvent evt)
    {
        var json = JsonMapper.ToObject(evt.stringParameter);

        // Does the same work as DoDeactivatePlayerRigEffect, so an exit callback
        // {"foo":"DeactivatePlayerRigEffect","params":{"name":...}} can undo an
        // ActivatePlayerRigEffect when its state ends.
        DoDeactivatePlayerRigEffect(json);
    }

    /// <summary>
    /// 移除上面的Renderer的特效
    /// 水晶人，逃
    /// </summary>
    private void DoDeactivatePlayerRigEffect(JsonData json)
    {
        PlayerRigParticles.DeactivateEffects((string)json["name"]);
    }

    private void PlayParticleOnRig(AnimationEvent evt)
    {
        var json = JsonMapper.ToObject(evt.stringParameter);

        ProcessStateExitCallback(evt, json);

        // Both keys are needed; without them the event does nothing beyond the exit callback
        // registered above.
        if (!json.ContainsKey("effectName") || !json.ContainsKey("rigName"))
        {
            return;
        }

        // "once" defaults to true, giving a one-shot particle at the rig's current position;
        // "once":false uses EnableEffect instead.
        var isOneTimePlay = json.ContainsKey("once") ? (bool)json["once"] : true;
        var effectName = (String)json["effectName"];
        var rigDictionary = GetComponent<RigDictionary>();
        // RigDictionary has to be on this GameObject; when the lookup yields null the effect is
        // skipped.
        var rigGameObject = rigDictionary.FindRigTransformByName((string)json["rigName"]);

        if (rigGameObject != null)
        {
            if (isOneTimePlay)
            {
                HamsterdamEffects.Get().EnableOnceParticle(effectName, rigGameObject.position);
            }
            else
            {
                HamsterdamEffects.Get().EnableEffect(effectName, rigGameObject.position);
            }
        }
    }

    /// <summary>
    /// 逃，全员使用过
    /// </summary>
    private void EnableSlowMotion(AnimationEvent evt)
    {
        // Killing the earlier tween keeps only one pending restore, so an older, shorter duration
        // cannot end the new slow motion early.
        if (_slowMoTween != null)
        {
            _slowMoTween.Kill();
            _slowMoTween = null;
        }

        var json = JsonMapper.ToObject(evt.stringParameter);

        // "timeScale" and "duration" are read without checks. For example,
        // {"timeScale":0.2,"duration":0.5} slows to 0.2 and schedules the restore after 0.5.
        var time = (float)json["timeScale"];
        var duration = (float)json["duration"];

        PrototypeCoreMechanicMgr.Instance.EnableSlowMotion(time);

        // The final false makes the delay count scaled time rather than real time, so the wait is
        // stretched or shortened by whatever time scale is in effect.
        _slowMoTween = DOVirtual.DelayedCall(
            duration,
            () =>
            {
                PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
            }, false);
    }

    /// <summary>
    /// 逃，全员使用过
    /// </summary>
    private void DisableSlowMotion(AnimationEvent evt)
    {
        // The AnimationEvent form only forwards to the JSON-callable form.
        DoDisableSlowMotion();
    }

    /// <summary>
    /// 逃，全员使用过
    /// </summary>
    private void DoDisableSlowMotion(JsonData json = null)
    {
        // Killing the pending tween keeps it from calling DisableSlowMotion later, possibly after
        // a new slow motion has started.
        if (_slowMoTween != null)
        {
            _slowMoTween.Kill();
            _slowMoTween = null;
        }

        PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
    }

    // Unity动画事件。
    private void SetPlayerAnimatorParameters(AnimationEvent evt)
    {
        var json = JsonMapper.ToObject(evt.stringParameter);

        ProcessStateExitCallback(evt, json);

        DoSetPlayerAnimatorParameters(json);
    }

    // JSON调用。
    private void DoSetPlayerAnimatorParameters(JsonData json)
    {
        // Writes go to the player's AM rather than this component's Animator; when that is null,
        // the event is ignored.
        var animator = PlayerCtrl.Instance.AM;

        if (animator == null)
        {
            return;
        }

        IDictionary dictionary = json;

        // Every top-level key of the object is used as a parameter name with its value. For
        // example, {"Speed":1.5,"IsRunning":true} sets two parameters; any "state", "layer" or
        // "exit" keys present are passed along as well.
        foreach (DictionaryEntry pair in dictionary)
        {
            animator.SetParameter((string)pair.Key, pair.Value);
        }
    }

    // Unity动画事件。
    private void SetAnimatorParameters(AnimationEvent evt)
    {
        var json = JsonMapper.ToObject(evt.stringParameter);

        ProcessStateExitCallback(evt, json);

        DoSetAnimatorParameters(json);
    }

    // JSON调用。
    private void DoSetAnimatorParameters(JsonData json)
    {
        // Same as DoSetPlayerAnimatorParameters, but this targets this component's own Animator.
        IDictionary dictionary = json;

        foreach (DictionaryEntry pair in dictionary)
        {
            _animator.SetParameter((string)pair.Key, pair.Value);
        }
    }

    // Unity动画事件。
    private void ResetAnimatorTrigger(AnimationEvent evt)
    {
        // Here the string parameter is the trigger name itself, not JSON.
        _animator.ResetTrigger(evt.stringParameter);
    }

    /// <summary>
    /// M4设定玩家角色出拳方式（连招/爆发），全员使用过
    /// </summary>
    private void SetPlayerActionType(AnimationEvent evt)
    {
        var json = JsonMapper.ToObject(evt.stringParameter);

        ProcessStateExitCallback(evt, json);

        DoSetPlayerActionType(json);
    }

    /// <summary>
    /// M4设定玩家角色出拳方式（连招/爆发），全员使用过
    /// </summary>
    private void DoSetPlayerActionType(JsonData json)
    {
        // Both the player singleton and a "type" key are required; if either is missing, a warning
        // is logged and the action type is left unchanged.
        if (PlayerCtrl.Instance == null)
        {
            UnityEngine.Debug.LogWarning("DoSetPlayerActionType: PlayerCtrl.Instance == null");
            return;
        }

        if (!json.ContainsKey("type"))
        {
            UnityEngine.Debug.LogWarning("DoSetPlayerActionType: there is no 'type' in jsonData");
            return;
        }

        var typeName = (String)json["type"];

        // The "type" string is converted to ePlayerActionType by MuseEnums.Parse before it is
        // applied.
        PlayerCtrl.Instance.SetActionType(MuseEnums.Parse<ePlayerActionType>(typeName));
    }

    private void EnableChainAttack(AnimationEvent evt)
    {
        var json = JsonMapper.ToObject(evt.stringParameter);

        // Registers any exit callback carried in the JSON.
        ProcessStateExitCallback(evt, json);

        if (!json.ContainsKey("effectName") || !json.ContainsKey("rigName"))
        {
            return;
        }
    }

    private void DisableChainAttack(AnimationEvent evt)
    {
        var json = JsonMapper.ToObject(evt.stringParameter);

        DoDisableChainAttack(json);
    }

    private void DoDisableChainAttack(JsonData json)
    {
    }

    // M4 清空Chain
    private void BreakChain(AnimationEvent evt)
    {
        // The chain is reset only in the two new-chain-rule combat scenes; in any other scene this
        // event is ignored.
        if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule_Push || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule)
        {
            ChainMgr.Instance.ResetChain();
        }
    }

    // Unity动画事件。M4角色攻击震动
    private void CameraShakeEventHandler(AnimationEvent evt)
    {
        var json = JsonMapper.ToObject(evt.stringParameter);

        // Intensity, decay and degree are all required; degree is cast to int and the other two to
        // float.
        CameraShakeEffect.Shake(
            (float)json["intensity"],
            (float)json["decay"],
            (int)json["degree"]);
    }

    /// <summary>
    /// 逃，全员不使用
    /// </summary>
    private void DoNothing(JsonData json = null)
    {
    }

    /// <summary>
    /// 逃不使用
    /// 水晶人，代表TapTimeline开始
    /// </summary>
    private void DoTapUIHint(AnimationEvent evt)
    {
        var parameters = JsonMapper.ToObject(evt.stringParameter);
    }

    /// <summary>
    /// 逃，全员
    /// 代表SwipeTimeline开始
    /// </summary>
    private void DoSwipeUpUIHint(AnimationEvent evt)
    {
        // Returns early in the throw scene and both new-chain-rule scenes.
        if (SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TapEnemyToThrow ||
            SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule ||
            SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_NewChainRule_Push)
        {
            return;
        }

        var parameters = JsonMapper.ToObject(evt.stringParameter);
    }

    private void HitCurrentEnemyInsideEventHandler(AnimationEvent evt)
    {
        if (this._animator != null && hitCurrentEnemyInsideCallback != null)
        {
            hitCurrentEnemyInsideCallback(this._animator, evt);
        }
    }

    private void AdditiveEffectEventHandler(AnimationEvent evt)
    {
        FlashEffectTest.PlayFightAdditiveEffect();
    }

    /// <summary>
    /// 敌人
    /// </summary>
    private void EnemyStandAtAttackPosEventHandler(AnimationEvent evt)
    {
        // EnemyManager_br is looked up on this object or its parents, so the Animator can sit on a
        // child of the enemy; without one the event is ignored.
        var enemyMgr = this.GetComponentInParent<EnemyManager_br>();

        if (enemyMgr == null)
        {
            return;
        }

        enemyMgr.StandAtAttackPosition();
    }
    /*M4 合力技 事件
    */
    private void PromoteCallChainDetection(AnimationEvent evt)
    {
        // Marks the chain as promoted; CallChainDetection clears this flag again.
        ChainMgr.Instance.IsPromoteToChain = true;
    }

    private void CallChainDetection(AnimationEvent evt) //启动连击检测计时，并开启特效
    {
        ChainMgr.Instance.IsPromoteToChain = false;
        // Motion blur is switched on here; SetPimDodgeLimit is one place that switches it back
        // off.
        PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = true;
    }

    //敌人地面闪避水晶人扔水晶，调用敌人浮空动作
    private void PimDodgeAndCallEnemyAct(AnimationEvent evt)
    {
        // The current-enemy check only logs a mismatch; the call below still goes to
        // CurrentAttackEnemy, which may be a different enemy.
        CheckIfIAmCurrentEnemy("PimDodgeAndCallEnemyAct");
        if (PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy != null)
        {
            PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy.CallByPimDodge();
        }

        // Player throwing is disabled whether or not an enemy was found.
        PlayerCtrl.Instance.IsThrowable = false;
    }

    //水晶人敌人地面闪避后，旋转到位置A
    private void PimRotateToPositionA()
    {
        // Takes no parameter, which Unity animation events allow; the check only logs, and the
        // player turns toward CurrentAttackEnemy's attack transform.
        CheckIfIAmCurrentEnemy("PimRotateToPositionA");
        if (PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy != null)
        {
            PlayerCtrl.Instance.FaceTarget(PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy._attackTransform.gameObject);
        }
    }

    //水晶人敌人地面闪避后，重设动画状态为IDLE
    private void PimDodgeComplete(AnimationEvent evt)
    {
        // Clearing every attack, hit, dodge and push trigger stops one queued during the dodge
        // from firing after the reset; ThrowType on the player's AM also goes back to 0.
        _animator.ResetTrigger("LightAttack01Trigger");
        _animator.ResetTrigger("LightAttack02Trigger");
        _animator.ResetTrigger("DoHeavyAttackTrigger");
        _animator.ResetTrigger("ToGetHit");
        _animator.ResetTrigger("ToDodge");
        _animator.ResetTrigger("ToPush");
        PlayerCtrl.Instance.AM.SetInteger("ThrowType", 0);
    }

    //M4 敌人蓄力
    private void EnemySlowMotion(AnimationEvent evt)
    {
        // The EnemyCtrl must be on this same GameObject; if it is missing, an error is logged and
        // none of the slow-motion setup happens.
        EnemyCtrl enemyCtrl = GetComponent<EnemyCtrl>();

        if (enemyCtrl == null)
        {
            Debug.LogError("EnemyCtrl Null");
            return;
        }

        // The wind-up uses a slow-motion scale of 0.2; EnemyPrepareComplete later sets
        // Time.timeScale back to 1 directly.
        PrototypeCoreMechanicMgr.Instance.EnableSlowMotion(0.2f);
        PrototypeCoreMechanicMgr.Instance.EnemyPrepareToAttack = true;
        PrototypeCoreMechanicMgr.Instance.SetCanThrowWhenWindUp();
        BlackCornerEffect.Show();
        PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = true;
    }

    //M4 敌人攻击完成，返回IDLE
    private void EnemyPrepareComplete(AnimationEvent evt)
    {
        CheckIfIAmCurrentEnemy("EnemyPrepareComplete");
        // Time.timeScale is restored before the EnemyCtrl check, so normal speed returns even when
        // no EnemyCtrl is found.
        Time.timeScale = 1;
        EnemyCtrl enemyCtrl = GetComponent<EnemyCtrl>();

        if (enemyCtrl == null)
        {
            Debug.LogError("EnemyCtrl Null");
            return;
        }

        enemyCtrl.PrepareComplete();
    }

    //M4 敌人攻击完成，返回IDLE
    private void EnemyAttackComplete(AnimationEvent evt)
    {
        EnemyCtrl enemyCtrl = GetComponent<EnemyCtrl>();

        if (enemyCtrl == null)
        {
            Debug.LogError("EnemyCtrl Null");
            return;
        }

        enemyCtrl.AttackComplete();

        // Dodge success is cleared only after AttackComplete has run, so it stays set when the
        // EnemyCtrl is missing.
        PrototypeCoreMechanicMgr.Instance.PimDodgeSuccess = false;
    }

    private void EnemyBeHitToInnerRing(AnimationEvent evt)
    {
        EnemyCtrl enemyCtrl = GetComponentInParent<EnemyCtrl>();

        if (enemyCtrl == null)
        {
            return;
        }

        // This enemy becomes CurrentEnemyInA, the target that EnemyGetHitEvent hits and that
        // PimmGetHitEffect compares against.
        PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA = enemyCtrl;

        enemyCtrl.StandAtAttackPosition();
    }

    //Play Execute Effect at side
    public void ExecuteEffect(AnimationEvent evt)
    {
        JsonData json = JsonMapper.ToObject(evt.stringParameter);
        RigDictionary rigDictionary = GetComponent<RigDictionary>();
        // The keys here are "RigName" and "IsMajor", capitalised unlike the "rigName" of
        // PlayParticleOnRig; both RigDictionary and PlayerCtrl must be on this GameObject.
        Transform rigGameObject = rigDictionary.FindRigTransformByName((string)json["RigName"]);
        if (rigGameObject != null)
        {
            PlayerCtrl playerCtrl = GetComponent<PlayerCtrl>();
            playerCtrl.ShowExecuteEffect(rigGameObject, (bool)json["IsMajor"]);
        }
    }

    //Play Hit Effect at Hand
    public void HitEffect(AnimationEvent evt)
    {
        JsonData json = JsonMapper.ToObject(evt.stringParameter);
        
        RigDictionary rigDictionary = GetComponent<RigDictionary>();

        // Uses the same key names and component requirements as ExecuteEffect; only the effect
        // shown differs.
        Transform rigGameObject = rigDictionary.FindRigTransformByName((string)json["RigName"]);
        if (rigGameObject != null)
        {
            PlayerCtrl playerCtrl = GetComponent<PlayerCtrl>();
            playerCtrl.ShowHitEffect(rigGameObject,(bool)json["IsMajor"]);
        }
    }


    //M4 敌人即将受击  伤害判定
    public void EnemyGetHitEvent(AnimationEvent evt)
    {
        CheckIfIAmCurrentEnemy("EnemyGetHitEvent");
        // The hit goes to CurrentEnemyInA, not necessarily this object, and is skipped once that
        // enemy is in the die state; the string parameter is passed on to GetHitAnimation.
        if (PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA != null && PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA.NowState != Constant.DieState)
        {
            PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA.GetHitAnimation(evt.stringParameter);
        }
    }

    /// <summary>
    /// Execution专用
    /// </summary>
    /// <param name="evt"></param>
    public void EnemyGetExecuteEvent(AnimationEvent evt)
    {
        // Always targets the head of LstEnemyToExcu; EnemyBeExecution removes that head, so later
        // events reach the next enemy in the list.
        UIPowerBar.Instance.LstEnemyToExcu[0].GetHitAnimation(evt.stringParameter);
    }

    //M4 敌人受击后返回IDLE
    public void BackToOriStateAfterGetHit()
    {
        // The EnemyCtrl comes from this object or a parent and is used without a null check.
        EnemyCtrl enemyCtrl = GetComponentInParent<EnemyCtrl>();

        enemyCtrl.BackToPreStateAfterGetHit();
    }

    //M4 敌人主动受击后回原地
    public void EnemyStandAtOriPosition()
    {

        // Pending get-hit triggers are cleared first so that a queued one cannot replay a hit
        // after the enemy goes back.
        _animator.ResetTrigger("GetHit_High1");
        _animator.ResetTrigger("GetHit_High2");
        _animator.ResetTrigger("GetHit_Low1");
        _animator.ResetTrigger("GetHit_Low2");
        EnemyCtrl enemyCtrl = GetComponentInParent<EnemyCtrl>();

        enemyCtrl.StandAtOriPosition();
    }

    public void PimmGetHitEffect()
    {
        EnemyCtrl enemyCtrl = GetComponentInParent<EnemyCtrl>();
        // The player takes the hit unless this enemy is CurrentEnemyInA and the dodge succeeded:
        // an enemy outside A always hits, while the enemy in A hits only when PimDodgeSuccess is
        // false.
        if (enemyCtrl != PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA)
        {
            DamageCornerEffect.StartEffect();
            PlayerCtrl.Instance.GetHit(enemyCtrl);
        }
        else if (!PrototypeCoreMechanicMgr.Instance.PimDodgeSuccess)
        {
            DamageCornerEffect.StartEffect();
            PlayerCtrl.Instance.GetHit(enemyCtrl);
        }
    }

    //M4敌人攻击前特效
    private void EnemyAttackInAStart(AnimationEvent evt)
    {
        EnemyCtrl enemyCtrl = GetComponent<EnemyCtrl>();
        // This opens the dodge window alongside the 0.2 slow motion, the black corners and the
        // motion blur; SetPimDodgeLimit clears the flag, sets Time.timeScale to 1, hides the
        // corners and disables the blur.
        enemyCtrl.IsAttackInANow = true;
        PrototypeCoreMechanicMgr.Instance.IsPimCanDodge = true;
        PrototypeCoreMechanicMgr.Instance.EnableSlowMotion(0.2f);
        BlackCornerEffect.Show();
        PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = true;
    }

    //敌人攻击完成，返回IDLE
    private void EnemyAttackInAComplete(AnimationEvent evt)
    {
        EnemyCtrl enemyCtrl = GetComponent<EnemyCtrl>();

        if (enemyCtrl == null)
        {
            Debug.LogError("EnemyCtrl Null");
            return;
        }

        // Dodge success is reset only after the enemy has gone back to its earlier state.
        enemyCtrl.BackToPreStateAfterAttackInA(); PrototypeCoreMechanicMgr.Instance.PimDodgeSuccess = false;
    }

    // M4 设定时间阻止继续闪避
    private void SetPimDodgeLimit(AnimationEvent evt)
    {
        PrototypeCoreMechanicMgr.Instance.IsPimCanDodge = false;
        Time.timeScale = 1;
        BlackCornerEffect.Hide();
        PrototypeCoreMechanicMgr.Instance.MotionBlurComponent.enabled = false;
    }

    /*M4 敌人被击飞结束*/
    private void EnemyPushComplete(AnimationEvent evt)
    {
        EnemyCtrl enemyCtrl = GetComponentInParent<EnemyCtrl>();

        if (enemyCtrl != null)
        {
            enemyCtrl.PushComplete();

        }
    }
    /*M4敌人反击*/
    private void EnemyGetCounterEvent(AnimationEvent evt)
    {
        // A counter ends the attack in A for CurrentEnemyInA and closes the dodge window; the
        // check above only logs.
        CheckIfIAmCurrentEnemy("EnemyGetCounterEvent");
        if (PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA != null)
        {
            PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA.IsAttackInANow = false;
            PrototypeCoreMechanicMgr.Instance.IsPimCanDodge = false;

        }
    }

    /*灭杀，受击*/
    private void EnemyBeExecution(AnimationEvent evt)
    {
        // Order matters: the head enemy is executed and removed before chaining is added, so
        // CheckNextExecu then reads the next enemy at index 0.
        UIPowerBar.Instance.LstEnemyToExcu[0].BeExecuteToDead();
        UIPowerBar.Instance.LstEnemyToExcu.RemoveAt(0);
        UIPowerBar.Instance.AddExecutionChaining();
    }

    private void CheckNextExecu(AnimationEvent evt)
    {
        // Runs only while fewer executions than the target have been done. With TargetExuNum 3: at
        // NowExuNum 0 the trigger is ToExecu1; at NowExuNum 2, the last one, the main camera's
        // culling mask becomes 0 and the player's ExecutionCamera is enabled before ToExecu3
        // fires.
        if (UIPowerBar.Instance.NowExuNum < UIPowerBar.Instance.TargetExuNum)
        {
            if (UIPowerBar.Instance.NowExuNum == UIPowerBar.Instance.TargetExuNum - 1)
            {
                Camera.main.cullingMask = 0;
                PlayerCtrl.Instance.gameObject.transform.Find("Camera_locator/ExecutionCamera").GetComponent<Camera>().enabled = true;
            }
            GameObject RootObj = PlayerCtrl.Instance.transform.parent.gameObject;
            // The player's parent root is moved under the next target's Execu_locator and zeroed,
            // and the player is zeroed inside it, so the execution starts from that locator's
            // pose.
            RootObj.transform.parent = UIPowerBar.Instance.LstEnemyToExcu[0]._originTransform.transform.Find("Execu_locator").transform;
            RootObj.transform.localPosition = Vector3.zero;
            RootObj.transform.localRotation = Quaternion.identity;
            PlayerCtrl.Instance.transform.localPosition = Vector3.zero;
            PlayerCtrl.Instance.transform.localRotation = Quaternion.identity;
            // Incrementing before building the trigger name makes the numbering 1-based, matching
            // ToExecu1 for the first execution.
            UIPowerBar.Instance.NowExuNum += 1;
            PlayerCtrl.Instance.FaceTarget(UIPowerBar.Instance.LstEnemyToExcu[0].gameObject);
            PlayerCtrl.Instance.AM.SetTrigger("ToExecu" + UIPowerBar.Instance.NowExuNum.ToString());
        }
    }

    /// <summary>
    /// Only logs when this object's EnemyCtrl is not CurrentAttackEnemy; it never stops the caller,
    /// and objects without an EnemyCtrl return silently.
    /// </summary>
    private void CheckIfIAmCurrentEnemy(string methodName)
    {
        EnemyCtrl enemyCtrl = GetComponent<EnemyCtrl>();
        if (enemyCtrl == null)
        {
            return;
        }
        if (enemyCtrl != PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy)
        {
            Debug.Log(methodName + ": I'm not CurrentAttackEnemy");
        }
    }
}
