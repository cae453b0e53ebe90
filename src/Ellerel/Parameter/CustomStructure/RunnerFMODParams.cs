/*
 * Holds string identifiers, named as audio events, for a runner mode: a menu cue, a scooter loop,
 * start and end ambience, seed pickups, saving a citizen, and contact, jump and landing cues for
 * small and large cars. Each private field is serialized for Inspector editing and mirrored by an
 * unchecked get and set property, and every field starts as an empty string.
 */
using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    [Serializable]
    public class RunnerFMODParams
    {
        [SerializeField] private string _mainMenuEvent = string.Empty;
        [SerializeField] private string _scooterLoopEvent = string.Empty;
        [SerializeField] private string _ambienceOfStartEvent = string.Empty;
        [SerializeField] private string _ambienceOfEndEvent = string.Empty;
        [SerializeField] private string _counteringSeedEvent = string.Empty;
        /// <summary>
        /// Seeds come as a small and a large field, and cars as small and large pairs for touch,
        /// jump up and land. A caller picks by size itself, and no field covers any other size.
        /// </summary>
        [SerializeField] private string _collectSmallSeedEvent = string.Empty;
        [SerializeField] private string _collectLargeSeedEvent = string.Empty;
        /// <summary>
        /// Declared after the seed fields, so it shows after them in the Inspector, while its
        /// property sits before the seed properties below.
        /// </summary>
        [SerializeField] private string _saveCitizenEvent = string.Empty;
        [SerializeField] private string _touchSmallCarEvent = string.Empty;
        [SerializeField] private string _touchLargeCarEvent = string.Empty;
        /// <summary>
        /// Jump up and land are separate strings per car size, so a full jump needs both filled in.
        /// </summary>
        [SerializeField] private string _largeCarJumpUpEvent = string.Empty;
        [SerializeField] private string _largeCarLandEvent = string.Empty;
        [SerializeField] private string _smallCarJumpUpEvent = string.Empty;
        [SerializeField] private string _smallCarLandEvent = string.Empty;

        #region Properties

        /// <summary>
        /// Each property only forwards to its field; assigning null or an empty string stores it as
        /// given, with no check or fallback.
        /// </summary>
        public string MainMenuEvent
        {
            get => _mainMenuEvent;
            set => _mainMenuEvent = value;
        }

        public string ScooterLoopEvent
        {
            get => _scooterLoopEvent;
            set => _scooterLoopEvent = value;
        }

        public string AmbienceOfStartEvent
        {
            get => _ambienceOfStartEvent;
            set => _ambienceOfStartEvent = value;
        }

        public string AmbienceOfEndEvent
        {
            get => _ambienceOfEndEvent;
            set => _ambienceOfEndEvent = value;
        }

        public string CounteringSeedEvent
        {
            get => _counteringSeedEvent;
            set => _counteringSeedEvent = value;
        }

        public string SaveCitizenEvent
        {
            get => _saveCitizenEvent;
            set => _saveCitizenEvent = value;
        }

        public string CollectSmallSeedEvent
        {
            get => _collectSmallSeedEvent;
            set => _collectSmallSeedEvent = value;
        }

        public string CollectLargeSeedEvent
        {
            get => _collectLargeSeedEvent;
            set => _collectLargeSeedEvent = value;
        }

        public string TouchSmallCarEvent
        {
            get => _touchSmallCarEvent;
            set => _touchSmallCarEvent = value;
        }

        public string TouchLargeCarEvent
        {
            get => _touchLargeCarEvent;
            set => _touchLargeCarEvent = value;
        }

        public string LargeCarJumpUpEvent
        {
            get => _largeCarJumpUpEvent;
            set => _largeCarJumpUpEvent = value;
        }

        public string LargeCarLandEvent
        {
            get => _largeCarLandEvent;
            set => _largeCarLandEvent = value;
        }

        public string SmallCarJumpUpEvent
        {
            get => _smallCarJumpUpEvent;
            set => _smallCarJumpUpEvent = value;
        }

        public string SmallCarLandEvent
        {
            get => _smallCarLandEvent;
            set => _smallCarLandEvent = value;
        }

        #endregion
    }
}
