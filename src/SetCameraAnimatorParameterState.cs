/*
 * Applies this state's parameters to the camera's animator instead of the character's. Before
 * that, it can switch the camera to or from its animation-driven mode using the configured tween
 * duration. It can also first copy the parent enemy's type into the EnemyType integer parameter. A
 * static switch and the per-state enable flag can each turn all of this off.
 */
using Ellerel.Animation.CustomStructure;
using Ellerel.CustomCamera;
using System.Linq;
using UnityEngine;

public class SetCameraAnimatorParameterState : SetParameterState
{
    /// <summary>
    /// Static, so setting it to false turns off every instance at once.
    /// </summary>
    public static bool ENABLE = true;


    [Tooltip("A tricky way to set 'EnemyType', if we're using overrided controller in the future.")]
    [SerializeField]
    private bool setEnemyTypeFromEnemyCtrl = false;
    [Tooltip("Call 'SetAnimationCamera' to attach the camera on the animation rig.")]
    [SerializeField]
    private bool initialAnimationCamera = false;
    [SerializeField]
    private bool initialNonAnimationCamera = false;
    /// <summary>
    /// Passed as the duration to whichever camera switch calls below are enabled.
    /// </summary>
    [SerializeField]
    private float tweeningDuration = 0.5f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (ENABLE == false)
        {
            return;
        }

        if (_enable == false)
        {
            return;
        }

        if (CameraCtrl.Get().Animator == null)
        {
            Debug.LogError("Can't find animator of camera from CameraCtrl.");
            return;
        }

        // Both flags may be set at once; the animation camera call then runs before the
        // non-animation one.
        if (initialAnimationCamera == true)
        {
            CameraCtrl.Get().SetAnimationCamera(tweeningDuration);
        }
        if (initialNonAnimationCamera == true)
        {
            CameraCtrl.Get().SetNonAnimationCamera(tweeningDuration);
        }

        if (setEnemyTypeFromEnemyCtrl == true)
        {
            var enemyCtrl = animator.GetComponentInParent<EnemyCtrlPhase4>();
            if (enemyCtrl == null)
            {
                Debug.LogError("Can't find EnemyCtrl from parent of animator.");
            }
            else
            {
                // Writes EnemyType into the serialized array itself, replacing any earlier
                // EnemyType entry so the array does not grow on every entry into this state.
                var ints = parameters.Ints.ToList();
                ints.RemoveAll(p => p.Name == AnimatorParameters.ENEMY_TYPE);
                ints.Add(new IntegerParameterStructure
                {
                    Name = AnimatorParameters.ENEMY_TYPE,
                    Value = (int)enemyCtrl.EnemyType
                });

                // Assigned back to the serialized field so SetParameters below picks up the new
                // entry.
                parameters.Ints = ints.ToArray();
            }
        }

        // Still runs when no enemy controller was found, using the Ints array as it stands.
        SetParameters(CameraCtrl.Get().Animator);


    }
}
