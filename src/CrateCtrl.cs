/*
 * A breakable crate obstacle in a boss phase that relies on a HurtObstacle to detect the player.
 * Initial must run to subscribe PlayerCrashHandler, and OnDestroy unsubscribes it. The open form
 * lets a sliding player avoid damage and hides the bottom pieces, and the solid form restores
 * both. The crate is destroyed either through Break, which plays the destruction effect and a hit
 * sound, or when the player crashes into it.
 */
using UnityEngine;

public class CrateCtrl : BaseBoss003Phase002CharacterCtrl
{
    [SerializeField]
    private GameObject _goRoot;
    [SerializeField]
    private GameObject _goBottomPieces;
    [SerializeField]
    private HurtObstacle _hurtObstacle;
    [SerializeField]
    private HitEffectEventData _onCrateDestructionEffect;
    private bool _isFalling;
    private DG.Tweening.Tween _tweening;

    public override void Initial()
    {
        _isFalling = false;
        _tweening = HamsterdamExtensions.CreateDummyTween();
        _hurtObstacle.PlayerCrashEvents += PlayerCrashHandler;
    }

    private void OnDestroy()
    {
        if (_hurtObstacle != null)
        {
            _hurtObstacle.PlayerCrashEvents -= PlayerCrashHandler;
        }
    }

    public void SwitchToOpenCrate()
    {
        _hurtObstacle.SlideAvoidDamage = true;
        _goBottomPieces.SetActive(false);
    }

    public void SwitchToSolidCrate()
    {
        _hurtObstacle.SlideAvoidDamage = false;
        _goBottomPieces.SetActive(true);
    }

    public override void Break()
    {
        if (_onCrateDestructionEffect != null)
        {
            HamsterdamEffects.Get().EnableOnceParticle(_onCrateDestructionEffect, GetComponent<RigDictionary>());
        }

        var boss3Params = FMODAudioManager.GetDefaultDesc().ThirdBossFightParams;
        string fmodEvent = boss3Params.MarloHitOneCageEvent;
        FMODAudioManager.Get().PlayOneShot(fmodEvent);
        Destroy(gameObject);
    }

    public override void SetIsAttackByBoss(bool _isAttack)
    {
        _isAttackByBoss = _isAttack;
    }

    private void PlayerCrashHandler()
    {
        RotateSceneManager.Get().RemoveSceneObject(this);

        // A slide is queued only while the player's animator sits below local height 10, and after
        // 0.4 seconds it fires if the player is still that low or has gone back to idle running.
        if (PlayerCtrlPhase4.Instance.AM.transform.localPosition.y < 10.0f)
        {
            var ctrlExt = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();

            if (ctrlExt != null)
            {
                this.SetDelayCall(0.4f, delegate
                {
                    if (PlayerCtrlPhase4.Instance.AM.transform.localPosition.y < 10.0f || PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.Runner.RunnerIdle>())
                    {
                        ctrlExt.DoSlideEvent.TryInvoke();
                    }
                }, 0, false);
            }
        }

        // Destroy takes effect at the end of the frame, so the effect below can still read this
        // object's RigDictionary.
        Destroy(gameObject);

        if (_onCrateDestructionEffect != null)
        {
            HamsterdamEffects.Get().EnableOnceParticle(_onCrateDestructionEffect, GetComponent<RigDictionary>());
        }
    }

    public void SetBreakFmodEvent(string fmodEvent)
    {
        _hurtObstacle.FmodBreakEvent = fmodEvent;
    }
}
