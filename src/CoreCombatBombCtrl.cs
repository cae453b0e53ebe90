/*
 * Flies a bomb projectile from its spawn point to the player and explodes it on arrival. Initial
 * must run first: it gives both tween fields a dummy tween and installs the arrival handler on the
 * serialized flight data. FlyToPim then tweens the root along a straight line while an update step
 * lifts the child projectile and trail on a height curve and spins the bomb. Once the flight
 * passes a set percentage, the bomb calls its react callback once and starts swapping between a
 * regular and a danger mesh.
 */
using System;
using DG.Tweening;
using Ellerel.Utility.CustomStructure;
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class CoreCombatBombCtrl : BaseCharacterCtrl
{
    /// <summary>
    /// The three callbacks fire in flight order: start when FlyToPim begins, react once when the
    /// flight passes AbleToInteractPercent, and goal when the tween completes; OnDestroy clears all
    /// three.
    /// </summary>
    public Action ProjectileStartCallback;
    public Action ProjectileGoalCallback;
    public Action IsAbleToReactCallback;

    [SerializeField]
    private GameObject _projectileRoot;

    [SerializeField]
    private GameObject _regularBomb;

    [SerializeField]
    private GameObject _dangerBomb;

    [SerializeField]
    private GameObject _trailRendererObject;

    [SerializeField]
    private SimpleFlyingCurveData _flyingToPimData;

    private Tweener _tweener;
    private Tweener _switchTween;
    private SimpleFlyingCurveData _currentFlyingData;
    private bool _isDoingSwitchTweenEffect;

    public void Initial()
    {
        _regularBomb.SetActive(true);
        _dangerBomb.SetActive(false);
        _tweener = HamsterdamExtensions.CreateDummyTween();
        _switchTween = HamsterdamExtensions.CreateDummyTween();

        _flyingToPimData.CompleteCallback = delegate
        {
            if (ProjectileGoalCallback != null)
            {
                ProjectileGoalCallback();
            }

            // While the player is in DummyState the bomb only reports reaching the goal and stays
            // alive; otherwise the pending swap call is cancelled, the explosion plays at the
            // visible projectile position (arc included), and the object is destroyed.
            if (!PlayerCtrlPhase4.Instance.IsInState<DummyState>())
            {
                _tweener.Kill();
                this.RemoveDelayCall(DoSwitchBombEffect);
                HamsterdamEffects.Get().EnableOnceParticle("BombExplosion_Particle", _projectileRoot.transform.position);
                Destroy(gameObject);
            }
        };
    }

    protected override void OnDestroy()
    {
        _tweener.Kill();
        _switchTween.Kill();
        _tweener = null;
        _switchTween = null;
        IsAbleToReactCallback = null;
        ProjectileStartCallback = null;
        ProjectileGoalCallback = null;
    }

    public void FlyToPim()
    {
        if (ProjectileStartCallback != null)
        {
            ProjectileStartCallback();
        }

        var playerPos = LocatorManager.Get().GetLocator(eLocatorType.PLAYER_LOCATOR);
        var rndAxis = new Vector3(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1));
        float rndValue = UnityEngine.Random.Range(5.0f, 10.0f);

        var d = _flyingToPimData;
        // The start is shifted by FromOffset before the tween reads its start value, so the flight
        // begins from the offset point.
        transform.position += d.FromOffset;

        _tweener.Kill();
        // The root moves in a straight line to the player locator plus GoalOffset over Duration,
        // eased by MoveCurve; the goal is read once here, so later locator movement is not
        // followed.
        _tweener = DOTween.To(
                () => this.transform.position,
                (value) =>
                {
                    this.transform.position = value;
                },
                playerPos.position + d.GoalOffset,
                d.Duration
            )
            .SetUpdate(false)
            .SetEase(d.MoveCurve)
            .OnUpdate(delegate
            {
                // Skips the arc and spin while time is paused, because the spin is applied per
                // update call rather than scaled by time.
                if (Time.timeScale == 0.0f)
                {
                    return;
                }

                // The arc is a local offset on the children, not on the root: at 50% elapsed with
                // HeightCurve giving 2, the projectile and trail sit at the root's up vector times
                // 2 above the straight path.
                float curveHeight = d.HeightCurve.Evaluate(_tweener.ElapsedPercentage());
                var position = transform.up * curveHeight;
                _projectileRoot.transform.localPosition = position;
                _trailRendererObject.transform.localPosition = position;
                var rota = _regularBomb.transform;
                rota.Rotate(rndAxis, rndValue);
                // The danger bomb copies the regular bomb's rotation, so swapping between them
                // shows no jump in orientation.
                _dangerBomb.transform.rotation = rota.rotation;

                // Runs on every update past the threshold; the flag in SwitchBombEffect lets only
                // the first call act.
                if (_tweener.ElapsedPercentage() >= d.AbleToInteractPercent)
                {
                    SwitchBombEffect();
                }
            })
            .OnComplete(delegate
            {
                d.CompleteCallback();
            });
    }

    private void SwitchBombEffect()
    {
        if (_isDoingSwitchTweenEffect)
        {
            return;
        }

        if (IsAbleToReactCallback != null)
        {
            IsAbleToReactCallback();
        }

        _isDoingSwitchTweenEffect = true;
        // The arrival handler cancels this delay call before destroying the object.
        this.SetDelayCall(0.15f, DoSwitchBombEffect, -1, false);
    }

    private void DoSwitchBombEffect()
    {
        // Each call swaps which of the two bomb meshes is visible.
        if (_regularBomb.activeSelf)
        {
            _regularBomb.SetActive(false);
            _dangerBomb.SetActive(true);
        }
        else
        {
            _regularBomb.SetActive(true);
            _dangerBomb.SetActive(false);
        }
    }
}
