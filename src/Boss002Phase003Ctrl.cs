/*
 * Drives the phase-3 boss: it passes events from its animation clips to the shared phase-3 state
 * and to subscribed throwers, runs the ball explosion and its seed reward, and stages the ending
 * with the camera and the player's animation. Awake registers one static instance and OnDestroy
 * clears it. Get finds it lazily, so other controllers can reach the boss without holding a
 * reference. EndingShow must run EndingCameraSetting before it sets the camera trigger, so that
 * the trigger reaches the ending controller.
 */
using Ellerel.CustomCamera;
using Ellerel.Parameter.CustomStructure;
using System.Collections;
using UnityEngine;

/// <summary>
/// Used on both Normal and NPG version of Phase3 prefab.
/// </summary>
public class Boss002Phase003Ctrl : BaseCharacterCtrl
{
    /// <summary>
    /// Set by the most recent Awake and cleared by OnDestroy. While it is null, Get falls back to a
    /// scene search.
    /// </summary>
    private static Boss002Phase003Ctrl ms_Instance;
    #region Serialized Fields
    /// <summary>
    /// HamsterBallExplode hides the intact ball and shows the piece set in its place. It also
    /// switches on the dizzy star, which then serves as the anchor of the seed explosion.
    /// </summary>
    [SerializeField] private GameObject _hamsterBall;
    [SerializeField] private GameObject _hamsterBallPieces;
    [SerializeField] private GameObject _dizzyStar;
    /// <summary>
    /// EndingCameraSetting assigns this to the camera's animator, replacing whatever controller it
    /// had.
    /// </summary>
    [SerializeField] private RuntimeAnimatorController cameraEndingAniCtrl;
    #endregion
    /// <summary>
    /// Handlers added here by throwers. Each call to StartProjectileAttack runs every subscribed
    /// handler.
    /// </summary>
    public System.Action StartProjectileAttackEvents = null;

    public Animator Animator => _animator;

    protected override void Awake()
    {
        base.Awake();
        ms_Instance = this;
    }
    protected override void Start() => base.Start();
    protected override void OnDestroy()
    {
        base.OnDestroy();
        ms_Instance = null;
    }

    #region Events
    /// <summary>
    /// The end of the intro clip: the throwers come in (phase 3 waits for this to start their
    /// attacks).
    /// </summary>
    public void ThrowersIntro()
    {
        // Raised on the shared phase-3 runner state rather than on this object, so listeners there
        // need no reference to the boss.
        Manager.State.RunnerBoss_Phase3.DoThrowersIntrosEvent.TryInvoke();
    }

    /// <summary>
    /// The end of the get-hit clip: the boss calls the next thrower's attack.
    /// </summary>
    public void StartProjectileAttack()
    {
        StartProjectileAttackEvents.TryInvoke();
    }

    public void HamsterBallExplode()
    {
        FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.MarloHamsterBallExplodeEvent);
        _dizzyStar.SetActive(true);
        _hamsterBall.SetActive(false);
        _hamsterBallPieces.SetActive(true);
        // A fresh EquipmentBoom is added, then fetched and fired with the mass, the disappear
        // timer and a force whose axes are drawn separately.
        _hamsterBallPieces.AddComponent<EquipmentBoom>();
        var usingParam = HamsterdamParameter.Instance.UsingParam.SecondBossFightPhase3Parameter;
        // Each axis is drawn between its own min and max from the active parameter set. For
        // example, an X range of 2..6 may give 4.3, while Y and Z draw independently.
        float power_X = UnityEngine.Random.RandomRange(usingParam.RandomExplosionForce_X_Min, usingParam.RandomExplosionForce_X_Max);
        float power_Y = UnityEngine.Random.RandomRange(usingParam.RandomExplosionForce_Y_Min, usingParam.RandomExplosionForce_Y_Max);
        float power_Z = UnityEngine.Random.RandomRange(usingParam.RandomExplosionForce_Z_Min, usingParam.RandomExplosionForce_Z_Max);
        _hamsterBallPieces.GetComponent<EquipmentBoom>().Boom(new Vector3(power_X, power_Y, power_Z), usingParam.BallPiecesMass, usingParam.BallPiecesDisappearTimer);
        // Seeds burst from the dizzy star's transform with a -20 offset on Y.
        PrototypePhase4Manager.Instance.CreateSeedExplosion(_dizzyStar.transform, new Vector3(0, -20, 0), false);

        // Started by name, so renaming AddSeedsReward silently stops the reward. The coroutine
        // runs on this component and ends if this object is deactivated or destroyed.
        StartCoroutine("AddSeedsReward");

        //成就
        AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE05", 100);
    }

    /// <summary>
    /// Adds 100 seeds one at a time with a 0.01 s wait between them. A wait resumes no sooner than
    /// the next frame, so at 60 fps this takes about 100 frames, roughly 1.7 s.
    /// </summary>
    private IEnumerator AddSeedsReward()
    {
        for (int i = 0; i < 100; i++)
        {
            UICollectedSeed.Get().Plus(1);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Show self entry ending and trigger player's celebrate motion.
    /// </summary>
    public void EndingShow()
    {
        // Zeroing the additive variation layer keeps idle variations from blending over the boss's
        // ending pose.
        int additiveVariationLayer = _animator.GetLayerIndex("Additive Variation");
        _animator.SetLayerWeight(additiveVariationLayer, 0.0f);
        var player = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();
        player.StopMoving();
        // Locking control after stopping keeps input from restarting movement during the ending.
        player.IsControlLock = true;
        // Must come before the trigger below. It swaps the camera's controller, and the trigger is
        // meant for the new one.
        EndingCameraSetting();
        CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoB2P3Ending);
        // The jump locator and the body are lifted to the same local height of 2, while the
        // scooter is put back at its local origin.
        player.JumpLocator.localPosition = new Vector3(0, 2, 0);
        player.Animator.transform.localPosition = new Vector3(0, 2, 0);
        if (player.ScooterAnimator != null)
            player.ScooterAnimator.transform.localPosition = Vector3.zero;
        // reset and trigger celebrate motion
        PlayerCtrlPhase4.Instance.AM.SetInteger("Acting", 0);
        // Clears every pending movement or reaction trigger, so none can fire before DoCelebrate
        // and pull the player out of the celebration.
        PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.Jump);
        PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.Fall);
        PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.DoSlide);
        PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.DoBeKO);
        PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.RunToIdle);
        PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.ToGetHit);
        PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.ToForceFall);
        PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.DoPositiveReaction);
        // When a scooter animator exists, it gets the same reset so it stays in step with the
        // player.
        if (player.ScooterAnimator != null) player.ScooterAnimator.SetInteger("Acting", 0);
        if (player.ScooterAnimator != null) player.ScooterAnimator.ResetTrigger(HashIDs.Jump);
        if (player.ScooterAnimator != null) player.ScooterAnimator.ResetTrigger(HashIDs.Fall);
        if (player.ScooterAnimator != null) player.ScooterAnimator.ResetTrigger(HashIDs.DoSlide);
        if (player.ScooterAnimator != null) player.ScooterAnimator.ResetTrigger(HashIDs.DoBeKO);
        if (player.ScooterAnimator != null) player.ScooterAnimator.ResetTrigger(HashIDs.RunToIdle);
        if (player.ScooterAnimator != null) player.ScooterAnimator.ResetTrigger(HashIDs.ToGetHit);
        if (player.ScooterAnimator != null) player.ScooterAnimator.ResetTrigger(HashIDs.ToForceFall);
        if (player.ScooterAnimator != null) player.ScooterAnimator.ResetTrigger(HashIDs.DoPositiveReaction);
        PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.DoCelebrate);
        if (player.ScooterAnimator != null) player.ScooterAnimator.SetTrigger(HashIDs.DoCelebrate);
    }

    /// <summary>
    /// 0.1 second to ending animation clip.
    /// </summary>
    private void EndingCameraSetting()
    {
        // Parenting the camera to the ending locator and zeroing the local transforms of the rig,
        // its root node and the camera puts the view exactly on the locator. The ending clip then
        // animates from a known origin.
        CameraCtrl.Get().transform.parent = Boss02Phase03Locators.Get().CameraLocator;
        CameraCtrl.Get().transform.localPosition = Vector3.zero;
        CameraCtrl.Get().transform.localRotation = Quaternion.identity;
        CameraCtrl.Get().CameraRootNode.transform.localPosition = Vector3.zero;
        CameraCtrl.Get().CameraRootNode.transform.localRotation = Quaternion.identity;
        CameraCtrl.Get().Camera.transform.localRotation = Quaternion.identity;
        CameraCtrl.Get().SetAnimationCamera(0.1f);
        CameraCtrl.Get().Animator.runtimeAnimatorController = cameraEndingAniCtrl;
    }
    #endregion
    public static Boss002Phase003Ctrl Get()
    {
        #region Singleton Simple Version
        // Returns the registered instance, or searches the scene while it is null. It returns null
        // when no such object exists, which callers such as CarHitMarlo check for.
        if (ms_Instance == null)
            ms_Instance = FindObjectOfType<Boss002Phase003Ctrl>();
        return ms_Instance;
        #endregion
    }
}
