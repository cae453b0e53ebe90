/*
 * Player controller for the transition strategy. Awake subscribes to the transition-entry event
 * and to HP running out; the HP event only records a failure flag. On transition entry, the
 * handler parks the state machine in DummyState and spawns a hidden scooter under the world joint.
 * It then swaps in the default animator controller and triggers success or fail animations on the
 * player, scooter and camera. Each frame of the TRANSITION strategy moves the player along world
 * +Z.
 */
using System;
using UnityEngine;

using Ellerel.CustomCamera;

public class PlayerCtrlTransitionExt : BaseCharacterCtrl
{
    private const float DEFAULT_H_SPEED = 40f;
    /// <summary>
    /// World forward axis; transition movement is only along Z.
    /// </summary>
    private static readonly Vector3 H_DIR = new Vector3(0f, 0f, 1f);
    
    [SerializeField] private Transform _worldJoint;
    [SerializeField] private GameObject _scooterPrefab;
    [SerializeField] private RuntimeAnimatorController _defaultAnimatorController;
    private ScooterCtrl _scooter;
    private bool _enteringFail;

    private CharacterStateMachine _csm;
    
    #region Mono Method

    protected override void Awake()
    {
        base.Awake();
        _enteringFail = false;
        _csm = GetComponent<CharacterStateMachine>();
        _animator = GetComponentInChildren<Animator>();
        TransitionStrategy.OnEnterTransitionStrategyEvent += OnEnterTransitionStrategyHandler;
        // The failure flag must be set before the transition event arrives, because the handler
        // reads it only once at entry.
        GetComponent<HPCtrl>().HPOverEvent += EnterTransitionInFailState;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        TransitionStrategy.OnEnterTransitionStrategyEvent -= OnEnterTransitionStrategyHandler;
        // Both subscriptions are removed here; the static event would otherwise keep calling a
        // destroyed object.
        GetComponent<HPCtrl>().HPOverEvent -= EnterTransitionInFailState;
    }

    protected override void Update()
    {
        base.Update();
        // Movement runs only while TRANSITION is the current strategy, although base.Update runs
        // every frame.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.TRANSITION)
        {
            return;
        }
        MovingPlayer();
    }
    #endregion
    
    #region Event Handler

    private void EnterTransitionInFailState()
    {
        _enteringFail = true;
    }

    private void OnEnterTransitionStrategyHandler()
    {
        // DummyState stops the character's regular states from running while the transition plays.
        _csm.SetState(new DummyState());
        GameObject go = UnityEngine.Object.Instantiate(_scooterPrefab);
        // The false argument keeps local values, and the local position and rotation are then
        // zeroed so the scooter sits exactly at the world joint.
        go.transform.SetParent(_worldJoint, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        
        _scooter = go.GetComponentInChildren<ScooterCtrl>();
        _scooter.HideScooter();

        Debug.Log(_animator.name + " replaced transition animator");
        
        _animator.runtimeAnimatorController = _defaultAnimatorController;
        var facing = _animator.GetComponent<TargetFacing>();
        facing.SetIsTargeting(false);
        // The animator's transform is reset to its parent's origin, so the transition animation
        // starts from a known pose.
        _animator.transform.localPosition = Vector3.zero;
        _animator.transform.localRotation = Quaternion.identity;
        
        // The flag chooses between DoCombatSuccess and DoCombatFail, and the same trigger goes to
        // the player, the scooter and the camera.
        if (!_enteringFail)
        {
            _animator.SetTrigger(HashIDs.DoCombatSuccess);
            _scooter.Animator.SetTrigger(HashIDs.DoCombatSuccess);

            CameraCtrl.Get().SetAnimationCamera(0.01f);
            CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoCombatSuccess);
        }
        else
        {
            _animator.SetTrigger(HashIDs.DoCombatFail);
            _scooter.Animator.SetTrigger(HashIDs.DoCombatFail);
            
            CameraCtrl.Get().SetAnimationCamera(0.01f);
            CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoCombatFail);
        }
        
    }

    private void MovingPlayer()
    {
        float animSpeedMultiplier = _animator.GetFloat(HashIDs.RunningSpeedMultiplier);
        // Example: a multiplier of 1.5 gives 60 units per second, about 1.2 units in a 0.02-second
        // frame.
        float hSpeed = DEFAULT_H_SPEED * animSpeedMultiplier;
        Vector3 offset = H_DIR * hSpeed * Time.deltaTime;

        transform.position += offset;
    }
    
    #endregion

    #region Getter Methods

    public Animator Animator
    {
        get { return _animator; }
    }
    
    public ScooterCtrl Scooter
    {
        get { return _scooter; }
        set { _scooter = value; }
    }

    #endregion
}
