/*
 * Controls a goodie bag that flies from its spawn point toward the player and can be broken by
 * tapping it. Initial has to run first: it reads the tap requirement, installs a placeholder
 * tween, prepares the tap detector and wires the flight's completion to ProjectileGoalCallback.
 * FlyToPim then fires ProjectileStartCallback, enables tapping and tweens the bag toward the
 * player locator while a height curve lifts the visible root and the body spins. Reaching the
 * required taps kills the flight, restores the player's HP and destroys the bag; OnDestroy
 * unsubscribes the tap handler and clears the callbacks.
 */
using Ellerel.Utility.CustomStructure;
using UnityEngine;
using System;
using DG.Tweening;
using Lean;

/// <summary>
/// 紅包相關的角色控制器
/// </summary>
public class GoodieBagCtrl : BaseCharacterCtrl
{
    #region 事件


    public Action ProjectileStartCallback;

    public Action ProjectileGoalCallback;

    public Action IsAbleToReactCallback;


    #endregion

    #region Private 成員

    [SerializeField]
    GameObject _projectileRoot;
    [SerializeField]
    Transform _bagBodyTransform;
    /// <summary>
    /// Inspector default only; Initial overwrites it with GoodieBagParameter.RequireTapCount.
    /// </summary>
    [SerializeField]
    int _requireTapCount = 5;
    [SerializeField]
    private SingleTapDetector _singleTapDetector;

    /// <summary>
    /// Counts taps since the bag was created; it is only ever incremented.
    /// </summary>
    private int _accuTapCount;

    [SerializeField]
    private SimpleFlyingCurveData _flyingToPimData;

    private Tweener _tweener;



    #endregion


    public void Initial()
    {
        this._requireTapCount = HamsterdamParameter.Instance.UsingParam.GoodieBagParameter.RequireTapCount;

        // A placeholder tween lets FlyToPim call Kill on _tweener before the real flight exists.
        _tweener = HamsterdamExtensions.CreateDummyTween();

        _singleTapDetector.Initial();
        _singleTapDetector.IgnoreGUI = true;
        _singleTapDetector.SingleTapEvent += SingleTapHandler;

        _flyingToPimData.Initial(gameObject);
        _flyingToPimData.CompleteCallback = () =>
        {
            if (ProjectileGoalCallback != null)
            {
                ProjectileGoalCallback();
            }
        };
    }

    protected override void OnDestroy()
    {
        if (_singleTapDetector != null)
        {
            _singleTapDetector.SingleTapEvent -= SingleTapHandler;
            _singleTapDetector.Deactivate();
        }

        if (_tweener != null)
        {
            _tweener.Kill();
            _tweener = null;
        }

        ProjectileStartCallback = null;
        ProjectileGoalCallback = null;
        IsAbleToReactCallback = null;

    }

    private void SingleTapHandler(LeanFinger finger)
    {
        // Each tap plays a hit particle at the finger's world position, computed with the bag's Z
        // as the distance argument.
        HamsterdamEffects.Get().EnableOnceParticle("GetHitEffect_04",
             finger.GetWorldPosition(this.transform.position.z, null));


        _accuTapCount++;
        // With a requirement of 5, taps one to four only play the effect and the fifth breaks the
        // bag; a requirement of 0 or less breaks it on the first tap.
        if (_accuTapCount >= _requireTapCount)
        {
            this.DoGoodieBagBreakProcess();
        }
    }


    private void DoGoodieBagBreakProcess()
    {
        // Killing the flight stops its updates, and a killed tween does not run its OnComplete.
        if (_tweener != null)
        {
            _tweener.Kill();
            _tweener = null;
        }

        var hpCtrl = PlayerCtrlPhase4.Instance.PimmHPCtrl;
        var recoverHpAmount = HamsterdamParameter.Instance.UsingParam.GoodieBagParameter.RecoverHpAmount;

        if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.HEAL_ABSORB))
        {
            // Heal absorb scales the heal by a percentage: 20 HP with a strength of 50 becomes 10.
            recoverHpAmount = (recoverHpAmount * PlayerCtrlPhase4.Instance.HealAbsorbStrength) / 100f;
        }

        hpCtrl.IncreaseHP(recoverHpAmount);

        UILifeMeter.Instance.SetPimmHP(hpCtrl.NowHP);

        // The heal particle appears only for a positive amount and is switched off again after 1
        // s.
        if (recoverHpAmount > 0)
        {
            HamsterdamEffects.Get().EnableEffect("HPRecover_Particle", PlayerCtrlPhase4.Instance.transform.position);
            this.SetDelayCall(1f, () =>
            {
                HamsterdamEffects.Get().DisableEffect("HPRecover_Particle");
            });
        }


        // ProjectileGoalCallback is raised here as well as when the flight completes.
        if (ProjectileGoalCallback != null)
        {
            ProjectileGoalCallback();
        }

        // Destroying the bag runs OnDestroy, which detaches the tap handler and drops the
        // callbacks.
        Destroy(gameObject);
    }

    /// <summary>
    /// 依照紅包與Pim的位置進行席瓦飛行
    /// </summary>
    public void FlyToPim()
    {
        if (ProjectileStartCallback != null)
        {
            ProjectileStartCallback();
        }

        // 啟動單指觸碰
        _singleTapDetector.Activate();

        var targetTransform = LocatorManager.Get().GetLocator(eLocatorType.PLAYER_LOCATOR);

        // The int overload of Random.Range excludes its maximum, so each axis component is -1 or
        // 0; the body turns 5 to 10 degrees around that axis on each tween update.
        var rndAxis = new Vector3(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1));
        var rndValue = UnityEngine.Random.Range(5f, 10f);

        var data = _flyingToPimData;
        // The start point is shifted by FromOffset before the tween reads its starting position.
        transform.position += data.FromOffset;

        _tweener.Kill();
        // Tweens the world position to the player locator plus GoalOffset over Duration with
        // MoveCurve; SetUpdate(false) keeps the tween on scaled time.
        _tweener = DOTween.To(() => transform.position,
            value => transform.position = value,
            targetTransform.position + data.GoalOffset,
            data.Duration)
            .SetUpdate(false)
            .SetEase(data.MoveCurve)
            .OnUpdate(() =>
            {
                // 避免左面推進器暫停跳球錯誤
                if (Time.timeScale == 0f)
                {
                    return;
                }

                // The height curve is sampled at the tween's elapsed fraction from 0 to 1 and
                // offsets the projectile root along the bag's up axis, putting an arc on top of
                // the straight move.
                var height = data.HeightCurve.Evaluate(_tweener.ElapsedPercentage());
                var localPosition = transform.up * height;
                _projectileRoot.transform.localPosition = localPosition;

                _bagBodyTransform.transform.Rotate(rndAxis, rndValue);
            })
            .OnComplete(() =>
            {
                // Runs the callback set in Initial, which raises ProjectileGoalCallback.
                data.CompleteCallback();
            });
    }
}
