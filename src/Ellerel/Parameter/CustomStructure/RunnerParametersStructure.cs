using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// The common parameters for damsterdam runner stages
    /// </summary>
    [System.Serializable]
    public class RunnerParametersStructure
    {
        /// <summary>
        /// How long Pim will crash touching the ground
        /// </summary>
        public float CrashStartHoldDuration => crashStartHoldDuration;
        /// <summary>
        /// Pim's acceleration when it crashs down in the air
        /// </summary>
        public float CrashInAirSpeed => crashInAirSpeed;
        /// <summary>
        /// Hold duration for Crash in the air
        /// </summary>
        public float CrashInAirDuration => crashInAirDuration;
        /// <summary>
        /// The duretion of crash state touching the ground
        /// </summary>
        public float CrashEndDuration => crashEndDuration;
        /// <summary>
        /// How high the Pim could jump
        /// </summary>
        public float JumpHeight => jumpHeight;
        /// <summary>
        /// The max FOV limit value when Pim is jumping, so that we can avoid some motion sickness.
        /// </summary>
        public float MaxFovWhenJumping => maxFovWhenJumping;
        /// <summary>
        /// The grinding speed for each run speed up, number of meters preSec in this case
        /// </summary>
        public float GrindingSpeed => grindingSpeed;
        /// <summary>
        /// For example, if we rescued 5 citizens, Pim will gained 5 * {AddTimePerCitizen} seconds to stop at some checkpoints.
        /// </summary>
        public float AddTimePerCitizen => addTimePerCitizen;
        /// <summary>
        /// The Base levelup counter of each runner stage
        /// </summary>
        public float BaseTimeOfRunnerStage => baseTimeOfRunnerStage;
        /// <summary>
        /// The getters from here down expose the fields under matching names. The values are
        /// durations in seconds, speeds, or height factors, as the headers group them.
        /// </summary>
        public float DashDuration => dashDuration;
        public float FallDuration => fallDuration;
        public float FallHeightFactor => fallHeightFactor;
        public float ForceFallDuration => forceFallDuration;
        public float ForceFallHeightFactor => forceFallHeightFactor;
        public float JumpUpDuration => jumpUpDuration;
        public float JumpFloatingDuration => jumpFloatingDuration;
        public float SkidDuration => skidDuration;
        public float SkidDecreaseSpeed => skidDecreaseSpeed;
        public float SkidIncreaseDuration => skidIncreaseDuration;
        public float DuckDuration => duckDuration;
        public float DashIncreaseSpeed => dashIncreaseSpeed;
        /// <summary>
        /// The property name spelling DashDeceaseDuration matches the field dashDeceaseDuration;
        /// renaming either breaks the other.
        /// </summary>
        public float DashDeceaseDuration => dashDeceaseDuration;
        public float CrashReduceSpeed => crashReduceSpeed;
        public float CrashReduceSpeedRecoverDuration => crashReduceSpeedRecoverDuration;

        /// <summary>
        /// The default curves are linear from (0,0) to (1,1), so the motion is a straight
        /// interpolation until reshaped.
        /// </summary>
        public AnimationCurve JumpUpAnimCurve => jumpUpAnimCurve;
        public AnimationCurve FallAnimCurve => fallAnimCurve;

        /// <summary>
        /// Base counter, "BaseTimeOfRunnerStage"
        /// </summary>
        [Header("Common parameters.")]
        [SerializeField] private float baseTimeOfRunnerStage = 20f;
        /// <summary>
        /// For example, if we rescued 5 citizens, Pim will gained 5 * {AddTimePerCitizen} seconds to stop at some checkpoints
        /// </summary>
        [SerializeField] private float addTimePerCitizen = 5f;

        /// <summary>
        /// When Grinding, Pim add his RunSpeed at first to "GrindingSpeed", then it will still fall into the FallDown logic
        /// </summary>
        [Header("Misc speed parameters")]
        [SerializeField] private float grindingSpeed = 10f;
        /// <summary>
        /// It is used for some FOV effect when triggered. It prevents motion sickness.
        /// </summary>
        [SerializeField] private float maxFovWhenJumping = 50f;

        /// <summary>
        /// The fields are grouped by Header only. The order in which they are declared has no
        /// effect on behaviour.
        /// </summary>
        [Header("Skid&Duck")]
        [SerializeField] private float skidDecreaseSpeed = 15.0f;
        [SerializeField] private float skidDuration = 0.5f;
        [SerializeField] private float skidIncreaseDuration = 0.2f;
        [SerializeField] private float duckDuration = 1.5f;

        /// <summary>
        /// A dash adds 100 speed over 0.15 s, then takes 0.05 s to come back down.
        /// </summary>
        [Header("Dash")]
        [SerializeField] private float dashIncreaseSpeed = 100.0f;
        [SerializeField] private float dashDuration = 0.15f;
        [SerializeField] private float dashDeceaseDuration = 0.05f;

        [Header(("Jumping up"))]
        [SerializeField] private float jumpHeight = 17.55f;
        [SerializeField] private float jumpUpDuration = 0.25f;
        [SerializeField] private float jumpFloatingDuration = 0.15f;
        [SerializeField] private AnimationCurve jumpUpAnimCurve = AnimationCurve.Linear(0, 0, 1, 1);

        [Header("Falling")]
        [SerializeField] private float fallDuration = 0.25f;
        /// <summary>
        /// A factor of 1.0 keeps the fall height unscaled.
        /// </summary>
        [SerializeField] private float fallHeightFactor = 1.0f;
        [SerializeField] private float forceFallDuration = 0.25f;
        [SerializeField] private float forceFallHeightFactor = 1.0f;
        [SerializeField] private AnimationCurve fallAnimCurve = AnimationCurve.Linear(0, 0, 1, 1);

        [Header("Crashing")]
        [SerializeField] private float crashStartHoldDuration = 0.5f;
        /// <summary>
        /// The crash values are negative, which appears to move downward or slow down. Flipping the
        /// sign reverses the effect.
        /// </summary>
        [SerializeField] private float crashInAirSpeed = -5.0f;
        [SerializeField] private float crashInAirDuration = 0.5f;
        [SerializeField] private float crashEndDuration = 2f;
        /// <summary>
        /// The -30 speed reduction from a crash recovers over crashReduceSpeedRecoverDuration, 1 s
        /// by default.
        /// </summary>
        [SerializeField] private float crashReduceSpeed = -30f;
        [SerializeField] private float crashReduceSpeedRecoverDuration = 1f;
    }
}
