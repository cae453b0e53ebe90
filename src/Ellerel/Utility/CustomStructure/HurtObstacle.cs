/*
 * Damages the player on trigger contact, then blinks the obstacle out and destroys it.
 * OnTriggerEnter chooses one of three outcomes: a dash break, an ignored hit (invincibility or
 * sliding), or full damage. Full damage cuts HP and seeds, logs the crash, plays sound and
 * particles and fires PlayerCrashEvents. The break and damage paths both end in PlayBreakEffect.
 * When DestroyObjectDatas is enabled, PlayBreakEffect first has that helper scatter the child
 * rigidbodies and only later starts the recursive BreakEffect blink. DestroyObjectDatas must be
 * initialised in Awake, before any Boom, so its pieces are cached and held kinematic.
 */
using DG.Tweening;
using Ellerel.Utility.CustomStructure;
using System;
using UnityEngine;

public class HurtObstacle : MonoBehaviour
{
    /// <summary>
    /// Subscribers run at the end of every damaging hit, after the break effect has started;
    /// OnDestroy clears the list.
    /// </summary>
    public Action PlayerCrashEvents;

    [Tooltip("Pim can slide to avoid the damage")]
    [SerializeField]
    private bool _slideAvoidDamage;
    public bool SlideAvoidDamage
    {
        get => _slideAvoidDamage;
        set => _slideAvoidDamage = value;
    }

    [SerializeField, Tooltip("Pim can break this by dash")]
    private bool _dashBreakable;

    /// <summary>
    /// When set, Awake deactivates the obstacle in every strategy except the runner boss fight.
    /// </summary>
    [SerializeField] private bool _onlyRunnerBoss;

    [SerializeField]
    private int _decreaseHpAmount;
    [SerializeField, Tooltip("If Pim get hut by this, how many seeds will be removed.")]
    private int _decreaseSeedAmount = 1;

    /// <summary>
    /// FMOD event played on each damaging hit, not on a dash break; the property only lets other
    /// code replace it.
    /// </summary>
    [SerializeField]
    private string _fmodBreakEvent = string.Empty;
    public string FmodBreakEvent
    {
        set => _fmodBreakEvent = value;
    }

    [SerializeField]
    private Renderer _renderer;

    [SerializeField]
    private DestroyObjectDatas _destroyObjectDatas;

    /// <summary>
    /// Both are cached in Start from the player singleton; the trigger handlers bail out only when
    /// both are null.
    /// </summary>
    private PlayerCtrlPhase4 _playerCtrl = null;
    private PlayerCtrlRunnerExt _playerExtCtrl = null;

    void Awake()
    {
        // Overwrites any inspector-assigned renderer with the first one found on this object or
        // its children; a null result later turns off the whole break effect, destruction
        // included.
        _renderer = this.GetComponentInChildren<Renderer>();
        // Must run before any Boom so the pieces are cached and held kinematic, with collisions
        // off, until the obstacle breaks.
        _destroyObjectDatas.Initial(this.gameObject);

        if (_onlyRunnerBoss)
        {
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.RUNNER_BOSS_FIGHT)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        PlayerCrashEvents = null;
    }

    void Start()
    {
        _playerCtrl = PlayerCtrlPhase4.Instance.GetComponentInParent<PlayerCtrlPhase4>();
        _playerExtCtrl = PlayerCtrlPhase4.Instance.GetComponentInParent<PlayerCtrlRunnerExt>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        if (_playerCtrl == null && _playerExtCtrl == null)
        {
            return;
        }

        // Checked before invincibility, so a dashing player breaks the obstacle and scores it even
        // while invincible; a dash break does no damage.
        if (_dashBreakable && (_playerCtrl.AM.GetFloat(HashIDs.IsDashing) != 0f))
        {
            PlayBreakEffect();
            RunnerExtendManager.Get().ResultRecord.ThingsDestroyed++;
            return;
        }

        // Invincibility on either controller cancels the hit; the 0.5 s invincibility granted
        // further down makes any obstacle entered in that window harmless.
        if (_playerExtCtrl.IsInvincible || _playerCtrl.IsInvincible)
        {
            return;
        }

        // Sliding avoids damage only on obstacles flagged for it; the animator float counts as
        // sliding whenever it is non-zero.
        if (_slideAvoidDamage && (_playerCtrl.AM.GetFloat(HashIDs.IsSliding) != 0f))
        {
            return;
        }

        // Only the runner boss fight also slows the player on a hit.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId ==
            eStrategy.RUNNER_BOSS_FIGHT)
        {
            _playerExtCtrl.ObstacleSlowDown();
        }

        _playerExtCtrl.UpdateStayTimeInHurtObstacle();
        _playerCtrl.EnableInvincible(0.5f);
        _playerCtrl.GetHit(null, ePimmGetHitType.BRICK_GET_HIT);
        _playerCtrl.PimmHPCtrl.ReduceHP(_decreaseHpAmount);
        UICollectedSeed.Get().TryReduce(_decreaseSeedAmount);
        CitizenFollowManager.Get().PlayeyActiveRecord(ePlayerRecordAnimationType.HURT);
        RunnerExtendManager.Get().ResultRecord.Crashed++;

        FMODAudioManager.Get().PlayOneShot(this._fmodBreakEvent);

        // Seed particles appear only when this obstacle removes seeds, and the removed seed count
        // is what is passed to Emit.
        if (_decreaseSeedAmount > 0)
        {
            var minusObj = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.MINUS_SEED_PARTICLES);
            minusObj.transform.position += _playerCtrl.AM.transform.position;
            minusObj.GetComponent<ParticleSystemCtrl>().Initial();
            minusObj.GetComponent<ParticleSystemCtrl>().Emit(_decreaseSeedAmount);
        }

        // The obstacle also breaks after a damaging hit, so unless it has no renderer it is
        // destroyed once the blink ends.
        PlayBreakEffect();
        PlayerCrashEvents.TryInvoke();
    }

    void OnTriggerStay(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        if (_playerCtrl == null && _playerExtCtrl == null)
        {
            return;
        }

        // Runs on every physics frame the player stays inside, with no dash, slide or
        // invincibility check, so the stay time keeps growing even after an avoided hit.
        _playerExtCtrl.UpdateStayTimeInHurtObstacle();
        return;
    }

    void OnTriggerExit(Collider other)
    {
        return;
    }

    /// <summary>
    /// Without a renderer nothing happens, not even destruction. With pieces enabled, Boom launches
    /// them at once and the blink starts 1 s later; otherwise the blink starts immediately.
    /// </summary>
    private void PlayBreakEffect()
    {
        if (_renderer == null)
        {
            return;
        }

        if (_destroyObjectDatas.Enable)
        {
            _destroyObjectDatas.Boom();

            this.SetDelayCall(1f, () =>
            {
                BreakEffect(0.2f, 0);

            });
        }
        else
        {
            BreakEffect(0.2f, 0);
        }
    }

    /// <summary>
    /// Toggles visibility, divides the wait by 1.5 and reschedules itself until five toggles are
    /// done, then destroys the object. Starting from 0.2 the waits are about 0.133, 0.089, 0.059,
    /// 0.040 and 0.026 s, roughly 0.35 s in total. The odd toggle count leaves an initially visible
    /// renderer hidden at destruction.
    /// </summary>
    private void BreakEffect(float duration, int accuTime)
    {
        if (_renderer == null)
        {
            return;
        }

        if (accuTime >= 5)
        {
            Destroy(this.gameObject);
            return;
        }
        if (!_destroyObjectDatas.Enable)
        {
            // Without pieces only the main renderer blinks; with pieces every cached renderer
            // flips, each from its own current state.
            _renderer.enabled = !_renderer.enabled;
        }
        else
        {
            foreach (Renderer renderer in _destroyObjectDatas.ChildrenRenderers)
            {
                renderer.enabled = !renderer.enabled;
            }
        }
        duration /= 1.5f;
        accuTime++;

        // The closure captures the already updated duration and count, which carry the state from
        // one step to the next.
        this.SetDelayCall(duration, ()=> 
        {
            BreakEffect(duration, accuTime);

        });

        return;
    }
}

namespace Ellerel.Utility.CustomStructure
{
    /// <summary>
    /// Holds the breakable pieces of an obstacle: Initial caches and freezes them, and Boom
    /// releases them into physics.
    /// </summary>
    [Serializable]
    internal class DestroyObjectDatas
    {
        [SerializeField]
        private bool _enable;
        public bool Enable => _enable;

        [Header("↓ System will assign these itself.")]

        [SerializeField]
        private Rigidbody[] _childrenRigidbodys;

        [SerializeField]
        private Renderer[] _childrenRenderers;
        public Renderer[] ChildrenRenderers => _childrenRenderers;

        private GameObject _go;

        /// <summary>
        /// Velocity given to every piece on Boom; with the default zero the pieces start from rest.
        /// </summary>
        [SerializeField]
        private Vector3 _force = Vector3.zero;

        public void Initial(GameObject go)
        {
            _go = go;
            // Both arrays include components on the object itself as well as its children, and
            // they replace whatever the inspector held.
            _childrenRenderers = _go.GetComponentsInChildren<Renderer>();
            _childrenRigidbodys = _go.GetComponentsInChildren<Rigidbody>();

            //设置零件全部固定
            foreach (var rigidbody in _childrenRigidbodys)
            {
                rigidbody.isKinematic = true;
                rigidbody.detectCollisions = false;
            }
        }

        /// <summary>
        /// Detaches the obstacle root from its parent, then makes every cached piece dynamic and
        /// collidable. Each piece's velocity is zeroed and _force is applied as a mass-independent
        /// velocity change, so every piece leaves with exactly _force.
        /// </summary>
        public void Boom()
        {
            //解除子物件与父物件的关系
            _go.transform.SetParent(null);

            //启动零件的物理模拟
            foreach (var rigidbody in _childrenRigidbodys)
            {
                rigidbody.isKinematic = false;
                rigidbody.detectCollisions = true;
                rigidbody.velocity = Vector3.zero;
                rigidbody.AddForce(_force, ForceMode.VelocityChange);
            }
        }

    }
}
