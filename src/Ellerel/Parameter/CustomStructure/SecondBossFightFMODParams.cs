/*
 * Holds string identifiers for the second boss fight: music and ambience events, a phase 1 bridge
 * crash, and phase 3 bomb, hamster ball, kick, hint, tube and enemy car cues. Three of the phase 3
 * loop events each come with a second string that, by its name, is a parameter of that loop. These
 * three are the only fields with non-empty defaults. All fields are serialized for the Inspector
 * and exposed through unchecked get and set properties.
 */
using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    [Serializable]
    public class SecondBossFightFMODParams
    {
        [SerializeField] private string _mainMusicEvent = string.Empty;
        [SerializeField] private string _bossAmbienceEvent = string.Empty;
        [SerializeField] private string _miniBossAmbienceEvent = string.Empty;
        
        /// <summary>
        /// Header labels only group fields in the Inspector; this one covers the single bridge
        /// crash field before the next header.
        /// </summary>
        [Header(header: "=== Phase 1 ===")]
        [SerializeField] private string _bridgeCrashEvent = string.Empty;
        
        [Header(header: "=== Phase 3 ===")]
        [SerializeField] private string _bombFlyingLoopEvent = string.Empty;
        [SerializeField] private string _bombExplodeEvent = string.Empty;
        [SerializeField] private string _marloHamsterBallExplodeEvent = string.Empty;
        [SerializeField] private string _pimKickCitizenAwayEvent = string.Empty;
        [SerializeField] private string _lightedHintEvent = string.Empty;
        [SerializeField] private string _marloHamsterBallLoopEvent = string.Empty;
        /// <summary>
        /// Paired with the hamster ball loop event above it. Its default is used only for new or
        /// reset instances, so changing the literal does not update values already saved in assets.
        /// </summary>
        [SerializeField] private string _marloHamsterBallLoopParamater = "Rumble";
        [SerializeField] private string _tubeGetHitLoopEvent = string.Empty;
        /// <summary>
        /// The tube and enemy car loops follow the same pattern: an event field directly followed
        /// by its parameter name field.
        /// </summary>
        [SerializeField] private string _tubeGetHitLoopParameter = "Tube_Hit_Loop";
        [SerializeField] private string _enemyCarEngineLoopEvent = string.Empty;
        [SerializeField] private string _enemyCarEngineLoopParameter = "Car_Push_Forward";

        #region Properties

        public string MainMusicEvent
        {
            get => _mainMusicEvent;
            set => _mainMusicEvent = value;
        }

        public string BossAmbienceEvent
        {
            get => _bossAmbienceEvent;
            set => _bossAmbienceEvent = value;
        }

        public string MiniBossAmbienceEvent
        {
            get => _miniBossAmbienceEvent;
            set => _miniBossAmbienceEvent = value;
        }

        public string BridgeCrashEvent
        {
            get => _bridgeCrashEvent;
            set => _bridgeCrashEvent = value;
        }

        public string BombExplodeEvent
        {
            get => _bombExplodeEvent;
            set => _bombExplodeEvent = value;
        }

        public string PimKickCitizenAwayEvent
        {
            get => _pimKickCitizenAwayEvent;
            set => _pimKickCitizenAwayEvent = value;
        }

        public string MarloHamsterBallExplodeEvent
        {
            get => _marloHamsterBallExplodeEvent;
            set => _marloHamsterBallExplodeEvent = value;
        }

        public string BombFlyingLoopEvent
        {
            get => _bombFlyingLoopEvent;
            set => _bombFlyingLoopEvent = value;
        }

        public string LightedHintEvent
        {
            get => _lightedHintEvent;
            set => _lightedHintEvent = value;
        }

        public string MarloHamsterBallLoopEvent
        {
            get => _marloHamsterBallLoopEvent;
            set => _marloHamsterBallLoopEvent = value;
        }

        /// <summary>
        /// The property keeps the field's spelling, so renaming either one means updating every
        /// caller, and renaming the field also drops its saved value.
        /// </summary>
        public string MarloHamsterBallLoopParamater
        {
            get => _marloHamsterBallLoopParamater;
            set => _marloHamsterBallLoopParamater = value;
        }

        public string TubeGetHitLoopEvent
        {
            get => _tubeGetHitLoopEvent;
            set => _tubeGetHitLoopEvent = value;
        }

        public string TubeGetHitLoopParameter
        {
            get => _tubeGetHitLoopParameter;
            set => _tubeGetHitLoopParameter = value;
        }

        public string EnemyCarEngineLoopEvent
        {
            get => _enemyCarEngineLoopEvent;
            set => _enemyCarEngineLoopEvent = value;
        }

        public string EnemyCarEngineLoopParameter
        {
            get => _enemyCarEngineLoopParameter;
            set => _enemyCarEngineLoopParameter = value;
        }

        #endregion
    }
}
