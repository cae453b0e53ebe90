using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// Event names of the challenge board on the result screen (UIFighterResult's challenge page).
    /// Serialized inline in FMODAudioDescription like the other FMOD parameter groups.
    /// </summary>
    [Serializable]
    public class ChallengeBoardFMODParams
    {
        /// <summary>
        /// Looped while the newly completed challenges are shown.
        /// </summary>
        [SerializeField] private string _challengeAchievedEvent = string.Empty;

        public string ChallengeAchievedEvent
        {
            get => _challengeAchievedEvent;
            set => _challengeAchievedEvent = value;
        }
    }
}
