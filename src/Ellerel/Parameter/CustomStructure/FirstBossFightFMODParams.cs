/*
 * Holds string identifiers, named as audio events, for the first boss fight: music, boss and mini
 * boss ambience, a hint square, bombs and a citizen projectile. Private fields are serialized for
 * editing in the Inspector and exposed through get and set properties with no checks, and every
 * field defaults to an empty string.
 */
using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    [Serializable]
    public class FirstBossFightFMODParams
    {
        /// <summary>
        /// Header only draws a label in the Inspector above the field that follows; it changes
        /// neither serialization nor the stored values.
        /// </summary>
        [Header(header: "=== Main Parameters ===")]
        [SerializeField] private string _mainMusicEvent = string.Empty; 
        /// <summary>
        /// Inspector order follows these fields, so the hint square shows above the two ambience
        /// fields even though its property comes after them below.
        /// </summary>
        [SerializeField] private string _lightedHintSquareEvent = string.Empty; 
        [SerializeField] private string _bossAmbienceEvent = string.Empty; 
        [SerializeField] private string _miniBossAmbienceEvent = string.Empty; 

        [Header(header: "=== Bomb Parameters ===")]
        [SerializeField] private string _bombsFlyingOnTopEvent = string.Empty; 
        [SerializeField] private string _bombsBounceEvent = string.Empty; 
        [SerializeField] private string _bombsExplosionEvent = string.Empty; 

        /// <summary>
        /// The citizen header groups a single field; a new citizen cue placed below it appears
        /// under the same label.
        /// </summary>
        [Header(header: "=== Citizen Parameters ===")]
        [SerializeField] private string _citizenProjectileHitGroundEvent = string.Empty;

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

        public string LightedHintSquareEvent
        {
            get => _lightedHintSquareEvent;
            set => _lightedHintSquareEvent = value;
        }

        public string BombsFlyingOnTopEvent
        {
            get => _bombsFlyingOnTopEvent;
            set => _bombsFlyingOnTopEvent = value;
        }
        
        public string BombsBounceEvent
        {
            get => _bombsBounceEvent;
            set => _bombsBounceEvent = value;
        }

        public string BombsExplosionEvent
        {
            get => _bombsExplosionEvent;
            set => _bombsExplosionEvent = value;
        }

        public string CitizenProjectileHitGroundEvent
        {
            get => _citizenProjectileHitGroundEvent;
            set => _citizenProjectileHitGroundEvent = value;
        }

        #endregion
    }
}
