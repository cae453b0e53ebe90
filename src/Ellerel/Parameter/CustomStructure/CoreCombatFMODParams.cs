/*
 * Holds string identifiers, named as audio events, for core combat: stage music, dizzy star, KO
 * button, goodie bag, movement and combo tier cues, citizen cues, the entry countdown and the
 * result screen. It is plain data with no behaviour. Unity serializes each private field through
 * SerializeField once an instance is embedded in a serialized component or asset, so the values
 * are normally typed in the Inspector. The public properties read and overwrite those same fields
 * at runtime. Every field starts as an empty string and nothing here checks a value, so an empty,
 * null or mistyped identifier reaches whatever code uses it unchanged.
 */
using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// Without Serializable, Unity would not serialize this class as a field of another object, so
    /// none of the values below would be saved or shown in the Inspector.
    /// </summary>
    [Serializable]
    public class CoreCombatFMODParams
    {
        /// <summary>
        /// Renaming any serialized field makes Unity treat it as a new field, so a value already
        /// stored under the old name stops loading. The Inspector lists fields in this declaration
        /// order, not in the order of the properties further down.
        /// </summary>
        [SerializeField] private string _canalMusicEvent = string.Empty;
        [SerializeField] private string _redLightMusicEvent = string.Empty;
        [SerializeField] private string _marloEarlyStagesMusicEvent = string.Empty;
        [SerializeField] private string _marloLaterStagesMusicEvent = string.Empty;
        [SerializeField] private string _dizzyStarsAppearEvent = string.Empty;
        [SerializeField] private string _koButtonLightUpEvent = string.Empty;
        [SerializeField] private string _koButtonMoveEvent = string.Empty;
        [SerializeField] private string _koButtonReturnEvent = string.Empty;
        [SerializeField] private string _goodieBagAppearEvent = string.Empty;
        [SerializeField] private string _goodieBagCollectEvent = string.Empty;
        [SerializeField] private string _goodieBagPlusOneParticleEvent = string.Empty;
        [SerializeField] private string _movementWooshEvent = string.Empty;
        [SerializeField] private string _reachComboTierEvent = string.Empty;
        
        /// <summary>
        /// Blank lines are the only grouping here; with no Header attribute in this class, the
        /// Inspector shows all 28 fields as one flat list.
        /// </summary>
        [SerializeField] private string _citizenEvent = string.Empty;
        [SerializeField] private string _citizenHelpInCageEvent = string.Empty;

        /// <summary>
        /// The countdown uses one field per step (one, two, three and fight), so a caller stepping
        /// through it must pick each property in turn; there is no indexed form.
        /// </summary>
        [SerializeField] private string _entryPlayerTapScreenEvent = string.Empty;
        [SerializeField] private string _entryCountOneEvent = string.Empty;
        [SerializeField] private string _entryCountTwoEvent = string.Empty;
        [SerializeField] private string _entryCountThreeEvent = string.Empty;
        [SerializeField] private string _entryCountFightEvent = string.Empty;
        [SerializeField] private string _exitKOAfterLargeLettersEvent = string.Empty;
        /// <summary>
        /// Bonus and star results each get one field per count from one to three, so a caller
        /// holding a count must map 1, 2 or 3 to the matching property itself; no field covers zero
        /// or a count above three.
        /// </summary>
        [SerializeField] private string _oneBonusCheckedResultEvent = string.Empty;
        [SerializeField] private string _twoBonusCheckedResultEvent = string.Empty;
        [SerializeField] private string _threeBonusCheckedResultEvent = string.Empty;
        [SerializeField] private string _oneStarGameResultEvent = string.Empty;
        [SerializeField] private string _twoStarGameResultEvent = string.Empty;
        [SerializeField] private string _threeStarGameResultEvent = string.Empty;
        /// <summary>
        /// Declared last, so it appears last in the Inspector, although its property sits between
        /// EntryCountFightEvent and ExitKOAfterLargeLettersEvent below.
        /// </summary>
        [SerializeField] private string _exitContinueButtonEvent = string.Empty;

        #region Properties

        /// <summary>
        /// Every property is a bare pass-through to its field, with no validation and no change
        /// notification; a set replaces the value for every later reader of the same instance.
        /// </summary>
        public string CanalMusicEvent
        {
            get => _canalMusicEvent;
            set => _canalMusicEvent = value;
        }

        public string RedLightMusicEvent
        {
            get => _redLightMusicEvent;
            set => _redLightMusicEvent = value;
        }

        /// <summary>
        /// Early and later stage music are separate strings; this class holds no stage number or
        /// threshold, so deciding which one applies is up to the caller.
        /// </summary>
        public string MarloEarlyStagesMusicEvent
        {
            get => _marloEarlyStagesMusicEvent;
            set => _marloEarlyStagesMusicEvent = value;
        }

        public string MarloLaterStagesMusicEvent
        {
            get => _marloLaterStagesMusicEvent;
            set => _marloLaterStagesMusicEvent = value;
        }

        public string DizzyStarsAppearEvent
        {
            get => _dizzyStarsAppearEvent;
            set => _dizzyStarsAppearEvent = value;
        }

        public string KoButtonLightUpEvent
        {
            get => _koButtonLightUpEvent;
            set => _koButtonLightUpEvent = value;
        }

        public string KoButtonMoveEvent
        {
            get => _koButtonMoveEvent;
            set => _koButtonMoveEvent = value;
        }

        public string KoButtonReturnEvent
        {
            get => _koButtonReturnEvent;
            set => _koButtonReturnEvent = value;
        }

        public string GoodieBagAppearEvent
        {
            get => _goodieBagAppearEvent;
            set => _goodieBagAppearEvent = value;
        }

        public string GoodieBagCollectEvent
        {
            get => _goodieBagCollectEvent;
            set => _goodieBagCollectEvent = value;
        }

        public string GoodieBagPlusOneParticleEvent
        {
            get => _goodieBagPlusOneParticleEvent;
            set => _goodieBagPlusOneParticleEvent = value;
        }

        public string MovementWooshEvent
        {
            get => _movementWooshEvent;
            set => _movementWooshEvent = value;
        }

        public string ReachComboTierEvent
        {
            get => _reachComboTierEvent;
            set => _reachComboTierEvent = value;
        }

        public string CitizenEvent
        {
            get => _citizenEvent;
            set => _citizenEvent = value;
        }

        public string CitizenHelpInCageEvent
        {
            get => _citizenHelpInCageEvent;
            set => _citizenHelpInCageEvent = value;
        }

        public string EntryPlayerTapScreenEvent
        {
            get => _entryPlayerTapScreenEvent;
            set => _entryPlayerTapScreenEvent = value;
        }

        public string EntryCountOneEvent
        {
            get => _entryCountOneEvent;
            set => _entryCountOneEvent = value;
        }

        public string EntryCountTwoEvent
        {
            get => _entryCountTwoEvent;
            set => _entryCountTwoEvent = value;
        }

        public string EntryCountThreeEvent
        {
            get => _entryCountThreeEvent;
            set => _entryCountThreeEvent = value;
        }

        public string EntryCountFightEvent
        {
            get => _entryCountFightEvent;
            set => _entryCountFightEvent = value;
        }

        public string ExitContinueButtonEvent
        {
            get => _exitContinueButtonEvent;
            set => _exitContinueButtonEvent = value;
        }

        public string ExitKOAfterLargeLettersEvent
        {
            get => _exitKOAfterLargeLettersEvent;
            set => _exitKOAfterLargeLettersEvent = value;
        }

        public string OneBonusCheckedResultEvent
        {
            get => _oneBonusCheckedResultEvent;
            set => _oneBonusCheckedResultEvent = value;
        }

        public string TwoBonusCheckedResultEvent
        {
            get => _twoBonusCheckedResultEvent;
            set => _twoBonusCheckedResultEvent = value;
        }

        public string ThreeBonusCheckedResultEvent
        {
            get => _threeBonusCheckedResultEvent;
            set => _threeBonusCheckedResultEvent = value;
        }

        public string OneStarGameResultEvent
        {
            get => _oneStarGameResultEvent;
            set => _oneStarGameResultEvent = value;
        }

        public string TwoStarGameResultEvent
        {
            get => _twoStarGameResultEvent;
            set => _twoStarGameResultEvent = value;
        }

        public string ThreeStarGameResultEvent
        {
            get => _threeStarGameResultEvent;
            set => _threeStarGameResultEvent = value;
        }

        #endregion
    }
}
