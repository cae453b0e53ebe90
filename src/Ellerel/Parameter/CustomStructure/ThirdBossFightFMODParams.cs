/*
 * Holds string identifiers, named as audio events, for the third boss fight: music and ambience,
 * cage hits, a cage fall, a phase 2 swipe that breaks a cage, a mini boss warning and an elevator
 * fade. Private fields are serialized for the Inspector and exposed through unchecked get and set
 * properties, all starting as empty strings.
 */
using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    [Serializable]
    public class ThirdBossFightFMODParams
    {
        [SerializeField] private string _mainMusicEvent = string.Empty;
        [SerializeField] private string _bossAmbienceEvent = string.Empty;
        [SerializeField] private string _miniBossAmbienceEvent = string.Empty;
        /// <summary>
        /// Hitting one cage and hitting three cages are separate fields; no field covers two, so a
        /// caller with another count must choose one of these itself.
        /// </summary>
        [SerializeField] private string _marloHitOneCageEvent = string.Empty;
        [SerializeField] private string _marloHitThreeCageEvent = string.Empty;
        /// <summary>
        /// The start and the landing of a cage fall are separate strings, so both need values for
        /// the whole fall to have cues.
        /// </summary>
        [SerializeField] private string _cageStartToFallEvent = string.Empty;
        [SerializeField] private string _cageLandsFallEvent = string.Empty;
        
        [Header(header: "=== Phase 2 ===")]
        [SerializeField] private string _marloSwipeBreakCageEvent = string.Empty;
        
        /// <summary>
        /// The mini boss header groups the warning and elevator fields below it; headers affect
        /// only Inspector display.
        /// </summary>
        [Header(header: "=== Mini Boss ===")]
        [SerializeField] private string _bottomWarningUIEvent = string.Empty;
        [SerializeField] private string _elevatorFadeInEvent = string.Empty;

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

        public string MarloHitOneCageEvent
        {
            get => _marloHitOneCageEvent;
            set => _marloHitOneCageEvent = value;
        }

        public string MarloHitThreeCageEvent
        {
            get => _marloHitThreeCageEvent;
            set => _marloHitThreeCageEvent = value;
        }

        public string CageStartToFallEvent
        {
            get => _cageStartToFallEvent;
            set => _cageStartToFallEvent = value;
        }

        public string CageLandsFallEvent
        {
            get => _cageLandsFallEvent;
            set => _cageLandsFallEvent = value;
        }

        /// <summary>
        /// Property order here differs from field order, which alone decides Inspector order, so
        /// the elevator property coming before the warning one changes nothing on screen.
        /// </summary>
        public string ElevatorFadeInEvent
        {
            get => _elevatorFadeInEvent;
            set => _elevatorFadeInEvent = value;
        }

        public string BottomWarningUIEvent
        {
            get => _bottomWarningUIEvent;
            set => _bottomWarningUIEvent = value;
        }

        public string MarloSwipeBreakCageEvent
        {
            get => _marloSwipeBreakCageEvent;
            set => _marloSwipeBreakCageEvent = value;
        }

        #endregion
    }
}
