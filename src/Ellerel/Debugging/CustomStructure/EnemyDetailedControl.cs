/*
 * Debug control that follows one enemy from PrototypePhase4Manager's enemy list by index. Each
 * update, it writes the enemy's name, parent, state, current animation and attack flag into a text
 * field. Buttons step to the next enemy or switch its costume. Initial adds the button listeners
 * and Destroy removes them, matching the owning panel's Awake and OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ellerel.Debugging.CustomStructure {
    [Serializable]
    internal class EnemyDetailedControl {
        [SerializeField]
        private Button _chooseNextEnemyButton;
        [SerializeField]
        private Button _nextCostumeButton;
        [SerializeField]
        private Text _enemyInfoText;

        private EnemyCtrlPhase4 _targetEnemy;
        private int _currentEnemyIndex;

        internal void Initial() {
            _chooseNextEnemyButton.onClick.AddListener(() => {
                ChooseNextEnemy();
            });

            _nextCostumeButton.onClick.AddListener(() => {
                SwitchNextCostume();
            });
        }

        internal void Destroy() {
            _chooseNextEnemyButton.onClick.RemoveAllListeners();
            _nextCostumeButton.onClick.RemoveAllListeners();
        }

        internal void Update() {
            // A missing or dead target is replaced by reading the list again at the current index.
            if (_targetEnemy == null || _targetEnemy.IsDead) { _targetEnemy = GetTargetEnemy(); }

            if (_targetEnemy == null) { return; }

            var infoText = string.Empty;
            infoText += "Target: " + _targetEnemy.name + "(" + _targetEnemy.transform.parent.name + ")" + "\n";
            infoText += "State: " + _targetEnemy.GetStateName() + "\n";
            // Maps layer 0's short name hash back to a readable name.
            infoText += "Animation: " + TestAnimationHashInfo.Get().HashToString(_targetEnemy.AM.GetCurrentAnimatorStateInfo(0).shortNameHash) + "\n";
            infoText += "IsInAttackAct: " + _targetEnemy.IsInAttackAct + "\n";

            _enemyInfoText.text = infoText;
        }

        private EnemyCtrlPhase4 GetTargetEnemy() {
            var lstEnemyCtrl = PrototypePhase4Manager.Instance.LstEnemySet;

            if (lstEnemyCtrl.Count == 0) { return null; }

            // The index resets to 0 if the list has shrunk below it: index 3 with two enemies
            // picks enemy 0.
            _currentEnemyIndex = _currentEnemyIndex >= lstEnemyCtrl.Count ? 0 : _currentEnemyIndex;

            return lstEnemyCtrl[_currentEnemyIndex];
        }

        private void ChooseNextEnemy() {
            _currentEnemyIndex++;

            var lstEnemyCtrl = PrototypePhase4Manager.Instance.LstEnemySet;
            _currentEnemyIndex = _currentEnemyIndex >= lstEnemyCtrl.Count ? 0 : _currentEnemyIndex;

            _targetEnemy = GetTargetEnemy();
        }

        private void SwitchNextCostume() {
            if (_targetEnemy == null) { return; }

            var costumeCtrl = _targetEnemy.GetCostumeCtrl();
            costumeCtrl.Debug_SwitchNextCostume();
        }
    }
}
