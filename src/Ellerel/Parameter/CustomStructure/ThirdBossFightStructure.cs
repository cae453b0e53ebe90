/*
 * Holds the tuning values for a three-phase boss fight in private serialized fields. Unity stores
 * them and lets them be edited in the Inspector, while other code reads them only through get-only
 * properties. Nothing here validates the values, so the gate order and positive delays depend on
 * what is set in the Inspector.
 */
using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// [Serializable] lets Unity serialize this plain class inline as a field of a component or
    /// asset.
    /// </summary>
    [Serializable]
    public class ThirdBossFightStructure
    {
        [SerializeField]
        SpawnCageTypeRatio _phase1SpawnRatio;

        [SerializeField]
        SpawnCageTypeRatio _phase2SpawnRatio;

        [SerializeField]
        SpawnCageTypeRatio _phase3SpawnRatio;

        [SerializeField]
        int _stompDamage = 20;

        /// <summary>
        /// The default gates rise 10, 20, 30 across phase 2, phase 3 and end game.
        /// </summary>
        [SerializeField]
        int _phase2CitizenGate = 10;

        [SerializeField]
        int _phase3CitizenGate = 20;

        [SerializeField]
        int _endGameCitizenGate = 30;

        /// <summary>
        /// The default delays halve with each phase, 2, 1, 0.5, for both the first attack and later
        /// attacks.
        /// </summary>
        [SerializeField]
        float _phase1FirstAttackDelay = 2f;

        [SerializeField]
        float _phase2FirstAttackDelay = 1f;

        [SerializeField]
        float _phase3FirstAttackDelay = 0.5f;

        [SerializeField]
        float _phase1AttackDelay = 2f;

        [SerializeField]
        float _phase2AttackDelay = 1f;

        [SerializeField]
        float _phase3AttackDelay = 0.5f;

        /// <summary>
        /// These properties have no setters, so callers can read the serialized values but cannot
        /// reassign them through this class.
        /// </summary>
        public int StompDamage => _stompDamage;
        public int Phase2CitizenGate => _phase2CitizenGate;
        public int Phase3CitizenGate => _phase3CitizenGate;
        public int EndGameCitizenGate => _endGameCitizenGate;
        public float Phase1AttackDelay => _phase1AttackDelay;
        public float Phase2AttackDelay => _phase2AttackDelay;
        public float Phase3AttackDelay => _phase3AttackDelay;
        public float Phase1FirstAttackDelay => _phase1FirstAttackDelay;
        public float Phase2FirstAttackDelay => _phase2FirstAttackDelay;
        public float Phase3FirstAttackDelay => _phase3FirstAttackDelay;
        public SpawnCageTypeRatio Phase1SpawnRatio => _phase1SpawnRatio;
        public SpawnCageTypeRatio Phase2SpawnRatio => _phase2SpawnRatio;
        public SpawnCageTypeRatio Phase3SpawnRatio => _phase3SpawnRatio;
    }
}
