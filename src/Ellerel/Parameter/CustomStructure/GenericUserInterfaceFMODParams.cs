/*
 * Holds string identifiers, named as audio events, for screens outside combat. These cover general
 * button and feedback cues, title, loading and storyboard music, the district map and stage info
 * panel, dialogue, the store, and tap, swipe and enemy result notifications. Private fields are
 * serialized by Unity and grouped in the Inspector under Header labels, while public get and set
 * properties give runtime code unchecked access to the same values. All defaults are empty strings
 * except the title screen music, so a new instance has only that one identifier filled in.
 */
using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    [Serializable]
    public class GenericUserInterfaceFMODParams
    {
        /// <summary>
        /// These eight fields come before any Header, so the Inspector shows them unlabelled at the
        /// top.
        /// </summary>
        [SerializeField] private string _attackPerfectEvent = string.Empty;
        [SerializeField] private string _generalPlusOneEvent = string.Empty;
        [SerializeField] private string _generalBarCounterEvent = string.Empty;
        [SerializeField] private string _generalButtonClickEvent = string.Empty;
        [SerializeField] private string _generalButtonClickInTutorialEvent = string.Empty;
        [SerializeField] private string _generalXButtonClickEvent = string.Empty;
        [SerializeField] private string _generalExitButtonClickEvent = string.Empty;
        [SerializeField] private string _enterButtonInChallengeEvent = string.Empty;

        /// <summary>
        /// Header labels are display only; each one sits above the next field and visually groups
        /// every field down to the following header.
        /// </summary>
        [Header(header: "Title Screen")] 
        [SerializeField] private string _titleScreenMusic = "music.main_theme";

        [Header(header: "Loading Screen")] 
        [SerializeField] private string _yellowLoadingScreenMusic = string.Empty;

        [Header(header: "Storyboard related")] 
        [SerializeField] private string _storyboardMusic = string.Empty;

        [Header(header: "Map related")]
        [SerializeField] private string _map = string.Empty;
        /// <summary>
        /// Canal, red light and marlo each have an ambience and a music field, and the district
        /// chooser has its own pair. Nothing here is keyed by district, so adding a district means
        /// adding both fields and their properties.
        /// </summary>
        [SerializeField] private string _chooseDistrictAmbienceEvent = string.Empty;
        [SerializeField] private string _chooseDistrictMusicEvent = string.Empty;
        [SerializeField] private string _canalMapAmbienceEvent = string.Empty;
        [SerializeField] private string _canalMapMusicEvent = string.Empty;
        [SerializeField] private string _redLightMapAmbienceEvent = string.Empty;
        [SerializeField] private string _redLightMapMusicEvent = string.Empty;
        [SerializeField] private string _marloMapAmbienceEvent = string.Empty;
        [SerializeField] private string _marloMapMusicEvent = string.Empty;
        [SerializeField] private string _genericNumberOnMapButtonEvent = string.Empty;
        /// <summary>
        /// The stage info panel has one field per control (star tab, check tab, enter and cancel),
        /// each exposed through its own property.
        /// </summary>
        [SerializeField] private string _stageInfoStarTabButtonEvent = string.Empty;
        [SerializeField] private string _stageInfoCheckTabButtonEvent = string.Empty;
        [SerializeField] private string _stageInfoEnterButtonEvent = string.Empty;
        [SerializeField] private string _stageInfoCancelButtonEvent = string.Empty;
        
        [Header(header: "Dialogue related")] 
        [SerializeField] private string _dialoguePopUpEvent = string.Empty;
        [SerializeField] private string _dialogueContinueButtonEvent = string.Empty;
        
        [Header(header: "Store related")]
        [SerializeField] private string _storeMusicEvent = string.Empty;
        [SerializeField] private string _storeAmbienceEvent = string.Empty;
        [SerializeField] private string _buyItemEvent = string.Empty;
        [SerializeField] private string _equipItemEvent = string.Empty;

        [Header(header: "TIA related")] 
        [SerializeField] private string _swipeEvent = string.Empty;
        [SerializeField] private string _timedTapEvent = string.Empty;
        [SerializeField] private string _franticTapEvent = string.Empty;
        [SerializeField] private string _largeEnemySuccessNotifyEvent = string.Empty;
        [SerializeField] private string _largeEnemyFailNotifyEvent = string.Empty;
        [SerializeField] private string _mediumEnemySuccessNotifyEvent = string.Empty;
        [SerializeField] private string _mediumEnemyFailNotifyEvent = string.Empty;
        [SerializeField] private string _smallEnemySuccessNotifyEvent = string.Empty;
        [SerializeField] private string _smallEnemyFailNotifyEvent = string.Empty;

        #region Properties

        /// <summary>
        /// Properties are listed in an order unrelated to the fields, and their order has no effect
        /// on the Inspector.
        /// </summary>
        public string StoryboardMusic
        {
            get => _storyboardMusic;
            set => _storyboardMusic = value;
        }

        /// <summary>
        /// Returns the initializer default until the Inspector or a setter gives it another value.
        /// </summary>
        public string TitleScreenMusic
        {
            get => _titleScreenMusic;
            set => _titleScreenMusic = value;
        }

        public string AttackPerfectEvent
        {
            get => _attackPerfectEvent;
            set => _attackPerfectEvent = value;
        }

        public string GeneralPlusOneEvent
        {
            get => _generalPlusOneEvent;
            set => _generalPlusOneEvent = value;
        }

        public string GeneralBarCounterEvent
        {
            get => _generalBarCounterEvent;
            set => _generalBarCounterEvent = value;
        }
        
        public string GeneralButtonClickEvent
        {
            get => _generalButtonClickEvent;
            set => _generalButtonClickEvent = value;
        }

        public string GeneralXButtonClickEvent
        {
            get => _generalXButtonClickEvent;
            set => _generalXButtonClickEvent = value;
        }

        /// <summary>
        /// The loading screen music property sits among the button cues here, though its field is
        /// under the Loading Screen header.
        /// </summary>
        public string YellowLoadingScreenMusic
        {
            get => _yellowLoadingScreenMusic;
            set => _yellowLoadingScreenMusic = value;
        }
        
        public string GeneralExitButtonClickEvent
        {
            get => _generalExitButtonClickEvent;
            set => _generalExitButtonClickEvent = value;
        }

        public string GeneralButtonClickInTutorialEvent
        {
            get => _generalButtonClickInTutorialEvent;
            set => _generalButtonClickInTutorialEvent = value;
        }

        public string EnterButtonInChallengeEvent
        {
            get => _enterButtonInChallengeEvent;
            set => _enterButtonInChallengeEvent = value;
        }

        public string SwipeEvent
        {
            get => _swipeEvent;
            set => _swipeEvent = value;
        }

        public string TimedTapEvent
        {
            get => _timedTapEvent;
            set => _timedTapEvent = value;
        }

        public string FranticTapEvent
        {
            get => _franticTapEvent;
            set => _franticTapEvent = value;
        }

        /// <summary>
        /// The six enemy notification properties follow the field order (large, medium, small),
        /// each with success before fail.
        /// </summary>
        public string LargeEnemySuccessNotifyEvent
        {
            get => _largeEnemySuccessNotifyEvent;
            set => _largeEnemySuccessNotifyEvent = value;
        }

        public string LargeEnemyFailNotifyEvent
        {
            get => _largeEnemyFailNotifyEvent;
            set => _largeEnemyFailNotifyEvent = value;
        }

        public string MediumEnemySuccessNotifyEvent
        {
            get => _mediumEnemySuccessNotifyEvent;
            set => _mediumEnemySuccessNotifyEvent = value;
        }

        public string MediumEnemyFailNotifyEvent
        {
            get => _mediumEnemyFailNotifyEvent;
            set => _mediumEnemyFailNotifyEvent = value;
        }

        public string SmallEnemySuccessNotifyEvent
        {
            get => _smallEnemySuccessNotifyEvent;
            set => _smallEnemySuccessNotifyEvent = value;
        }

        public string SmallEnemyFailNotifyEvent
        {
            get => _smallEnemyFailNotifyEvent;
            set => _smallEnemyFailNotifyEvent = value;
        }

        public string ChooseDistrictAmbienceEvent
        {
            get => _chooseDistrictAmbienceEvent;
            set => _chooseDistrictAmbienceEvent = value;
        }

        public string ChooseDistrictMusicEvent
        {
            get => _chooseDistrictMusicEvent;
            set => _chooseDistrictMusicEvent = value;
        }

        public string CanalMapAmbienceEvent
        {
            get => _canalMapAmbienceEvent;
            set => _canalMapAmbienceEvent = value;
        }

        public string CanalMapMusicEvent
        {
            get => _canalMapMusicEvent;
            set => _canalMapMusicEvent = value;
        }

        public string RedLightMapAmbienceEvent
        {
            get => _redLightMapAmbienceEvent;
            set => _redLightMapAmbienceEvent = value;
        }

        public string RedLightMapMusicEvent
        {
            get => _redLightMapMusicEvent;
            set => _redLightMapMusicEvent = value;
        }

        public string MarloMapAmbienceEvent
        {
            get => _marloMapAmbienceEvent;
            set => _marloMapAmbienceEvent = value;
        }

        public string MarloMapMusicEvent
        {
            get => _marloMapMusicEvent;
            set => _marloMapMusicEvent = value;
        }

        public string StoreMusicEvent
        {
            get => _storeMusicEvent;
            set => _storeMusicEvent = value;
        }

        public string StoreAmbienceEvent
        {
            get => _storeAmbienceEvent;
            set => _storeAmbienceEvent = value;
        }

        public string BuyItemEvent
        {
            get => _buyItemEvent;
            set => _buyItemEvent = value;
        }

        public string EquipItemEvent
        {
            get => _equipItemEvent;
            set => _equipItemEvent = value;
        }

        /// <summary>
        /// The map button and stage info properties are plain pass-throughs like the rest; setting
        /// one at runtime changes the value for every later reader of this instance.
        /// </summary>
        public string GenericNumberOnMapButtonEvent
        {
            get => _genericNumberOnMapButtonEvent;
            set => _genericNumberOnMapButtonEvent = value;
        }

        public string StageInfoStarTabButtonEvent
        {
            get => _stageInfoStarTabButtonEvent;
            set => _stageInfoStarTabButtonEvent = value;
        }

        public string StageInfoCheckTabButtonEvent
        {
            get => _stageInfoCheckTabButtonEvent;
            set => _stageInfoCheckTabButtonEvent = value;
        }

        public string StageInfoEnterButtonEvent
        {
            get => _stageInfoEnterButtonEvent;
            set => _stageInfoEnterButtonEvent = value;
        }

        public string StageInfoCancelButtonEvent
        {
            get => _stageInfoCancelButtonEvent;
            set => _stageInfoCancelButtonEvent = value;
        }

        public string DialoguePopUpEvent
        {
            get => _dialoguePopUpEvent;
            set => _dialoguePopUpEvent = value;
        }

        public string DialogueContinueButtonEvent
        {
            get => _dialogueContinueButtonEvent;
            set => _dialogueContinueButtonEvent = value;
        }

        #endregion
    }
}
