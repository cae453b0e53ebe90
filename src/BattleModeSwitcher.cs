/*
 * Switches a character or scene object between its round-world setup and its battle setup by
 * polling PrototypeCoreMechanicMgr.IsInBattleMode each frame and acting only when the answer
 * changes. Entering battle enables the enemy and facing components, disables the round-world
 * camera, installs the battle animator controller and hands control from the round-world player
 * controller to the battle one. Leaving battle reverses each of these steps. Every reference is
 * optional, so the same switcher can sit on enemies, cameras or the player.
 */
using UnityEngine;

/// <summary>
/// battle 和 round world 的物件，透過 mode 轉接換用
/// </summary>
public class BattleModeSwitcher : MonoBehaviour
{
    [SerializeField]
    private RuntimeAnimatorController _normalController;

    [SerializeField]
    private RuntimeAnimatorController _battleController;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private EnemyCtrl _enemyCtrl;

    [SerializeField]
    private TargetFacing _targetFacing;

    [SerializeField]
    private CameraOnRoundWorld _cameraOnRoundWorld;

    [SerializeField]
    private PlayerControllerOnRoundWorld _playerControllerOnRound;

    [SerializeField]
    private PlayerController _playerController;

    /// <summary>
    /// Last mode applied, starting false. An object that wakes while already in battle switches on
    /// its first Update, but one that wakes outside battle keeps its inspector state until battle
    /// begins.
    /// </summary>
    bool _battleMode;

    private void Update()
    {
        // Comparing against the cached mode means the component swaps below run once per
        // transition, not every frame.
        if (_battleMode == PrototypeCoreMechanicMgr.IsInBattleMode())
        {
            return;
        }

        _battleMode = PrototypeCoreMechanicMgr.IsInBattleMode();


        if (_battleMode)
        {
            if (_enemyCtrl != null)
            {
                _enemyCtrl.enabled = true;
            }

            if (_targetFacing != null)
            {
                _targetFacing.enabled = true;
            }

            if (_cameraOnRoundWorld != null)
            {
                _cameraOnRoundWorld.enabled = false;
            }

            if (_animator != null)
            {
                _animator.runtimeAnimatorController = _battleController;
            }

            // The two player controllers are swapped only as a pair; if either reference is
            // missing, neither is touched.
            if (_playerControllerOnRound != null && _playerController != null)
            {
                _playerController.enabled = true;
                _playerControllerOnRound.enabled = false;
            }
        }
        else
        {
            if (_enemyCtrl != null)
            {
                _enemyCtrl.enabled = false;
            }

            if (_targetFacing != null)
            {
                _targetFacing.enabled = false;
            }

            if (_cameraOnRoundWorld != null)
            {
                _cameraOnRoundWorld.enabled = true;
            }

            if (_animator != null)
            {
                _animator.runtimeAnimatorController = _normalController;
            }

            if (_playerControllerOnRound != null && _playerController != null)
            {
                _playerController.enabled = false;
                _playerControllerOnRound.enabled = true;
            }
        }
    }
}
