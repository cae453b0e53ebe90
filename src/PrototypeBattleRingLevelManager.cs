/*
 * Level manager for the battle ring reached through static members, which need Instance set by
 * Awake. On each major metronome tick it promotes a random enemy to prepare an attack, unless that
 * enemy is the current attacker. SetCurrentAttackEnemy records the engaging enemy and takes every
 * other in-combat enemy out of combat. GetNextPrepareAttackEnemy returns the first enemy flagged
 * under HashIDs.AttackTag. It subscribes in Awake, starts the metronome in Start and unsubscribes
 * and stops it in OnDestroy.
 */
using UnityEngine;

public class PrototypeBattleRingLevelManager : MonoBehaviour {
    [SerializeField]
    private PlayerActionController_br _playerActionController;
    public static PlayerActionController_br PlayerActionController {
        get {
            return Instance._playerActionController;
        }
    }

    [SerializeField]
    private EnemyManager_br[] _enemies;

    private static PrototypeBattleRingLevelManager Instance;

    public static EnemyManager_br CurrentAttackEnemy {
        get {
            return Instance._currentAttackEnemy;
        }
    }
    private EnemyManager_br _currentAttackEnemy;

    private void Awake() {
        Instance = this;

        // prepare some enemies
        foreach (EnemyManager_br enemy in _enemies) {
            // Every enemy starts from its reset position.
            enemy.ResetPosition();
        }

        Metronome.MajorTickHandler += TriggerEnemyPrepareToAttack;
    }

    private void Start() {
        // Starting in Start rather than Awake lets Metronome's Awake set its instance first.
        Metronome.StartMetronome();
    }

    private void OnDestroy() {
        Metronome.MajorTickHandler -= TriggerEnemyPrepareToAttack;
        Metronome.StopMetroneme();
    }

	private void Update () {
		
	}

    public static void SetCurrentAttackEnemy(EnemyManager_br enemy) {
        Instance._currentAttackEnemy = enemy;

        foreach (EnemyManager_br e in Instance._enemies) {
            // Every other enemy still flagged in combat is taken out of combat and repositioned.
            if (e == enemy) continue;
            if (e.Animator.GetBool(HashIDs.IsInCombat)) {
                e.Animator.SetBool(HashIDs.IsInCombat, false);
                e.ResetPosition();
            }
        }
    }

    public static EnemyManager_br GetNextPrepareAttackEnemy() {
        foreach (EnemyManager_br enemy in Instance._enemies) {
            // The first flagged enemy has its promotion stopped and is returned; null means none
            // was flagged.
            if (enemy.Animator.GetBool(HashIDs.AttackTag)) {
                enemy.StopPromoteAttack();
                return enemy;
            }
        }
        return null;
    }

    private void TriggerEnemyPrepareToAttack() {
        if (_enemies.Length == 0) {
            return;
        }
        // One random pick per tick with no reroll, so with 3 enemies a third of ticks promote no
        // one while one enemy is attacking.
        int index = Random.Range(0, _enemies.Length);
        if (_currentAttackEnemy == _enemies[index]) {
            return;
        }
        _enemies[index].PromoteAttack();
    }
}
