/*
 * Plays an FMOD one-shot when the Button on the same object is clicked. Awake subscribes
 * PlayClickSound to onClick and OnDestroy removes it, and both do nothing when no Button is
 * present. Each click resolves the event name anew, either from the chosen preset type through the
 * default descriptor's user-interface parameters or from the free-text name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClickSound : MonoBehaviour
{
    /// <summary>
    /// Values are grouped by area: 1000s for shop, 2000s for chapter, map and dialogue, 9000s for
    /// generic. Unity stores a serialized enum field by its number, so changing a number here
    /// changes which sound existing inspector settings select.
    /// </summary>
    internal enum eUISoundType
    {
        NONE = 0,
        // Shop
        SHOP_BUY_ITEM = 1001,
        SHOP_EQUIP_ITEM = 1002,
        
        // Chapter
        ENTER_BUTTON_IN_CHALLENGE = 2001,
        
        // Map
        STAGE_INFO_STAR_TAB = 2101,
        STAGE_INFO_CHECK_TAB = 2102,
        STAGE_INFO_ENTER = 2103,
        STAGE_INFO_CANCEL = 2104,
        
        // Dialogue
        DIALOGUE_CONTINUE = 2201,
        
        // Generic
        GENERIC_BUTTON_CLICK = 9001,
        GENERIC_BUTTON_X_CLICK = 9002,
        GENERIC_NUMBER_ON_MAP_CLICK = 9003,
    }

    [SerializeField] eUISoundType _fMODType = eUISoundType.NONE;
    [Tooltip("FMODType goes first, then FMODEvent. Means if FMODType has value, system will play sound by it first.")]
    [SerializeField] string _fMODEvent = string.Empty;

    private void Awake()
    {
        // The listener is added only if a Button exists at Awake, so a Button added later never
        // gets the hookup.
        var button = GetComponent<Button>();
        if (button == null)
        {
            return;
        }

        button.onClick.AddListener(PlayClickSound);
    }

    private void OnDestroy()
    {
        // Looks the Button up again instead of caching it; removing a listener that was never
        // added leaves onClick unchanged.
        var button = GetComponent<Button>();
        if (button == null)
        {
            return;
        }

        button.onClick.RemoveListener(PlayClickSound);
    }

    void PlayClickSound()
    {
        // The name is fetched on every click, so changing _fMODType or _fMODEvent at runtime takes
        // effect on the next click.
        var fmodEvt = GetEventByUISoundType();
        FMODAudioManager.Get().PlayOneShot(fmodEvt);
    }

    /// <summary>
    /// Each preset maps to one field of the default descriptor's GenericUserInterfaceFMODParams.
    /// NONE and any number with no case, such as a stored value no longer in the enum, return
    /// _fMODEvent.
    /// </summary>
    string GetEventByUISoundType()
    {
        switch (_fMODType)
        {
            case eUISoundType.NONE:
                return _fMODEvent;
            // Shop
            case eUISoundType.SHOP_BUY_ITEM:
                return FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.BuyItemEvent;
            case eUISoundType.SHOP_EQUIP_ITEM:
                return FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.EquipItemEvent;

            //ENTER_BUTTON_IN_CHALLENGE
            case eUISoundType.ENTER_BUTTON_IN_CHALLENGE:
                return FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.EnterButtonInChallengeEvent;
            
            case eUISoundType.STAGE_INFO_STAR_TAB:
                return FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.StageInfoStarTabButtonEvent;
            case eUISoundType.STAGE_INFO_CHECK_TAB:
                return FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.StageInfoCheckTabButtonEvent;
            case eUISoundType.STAGE_INFO_ENTER:
                return FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.StageInfoEnterButtonEvent;
            case eUISoundType.STAGE_INFO_CANCEL:
                return FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.StageInfoCancelButtonEvent;
            
            // DIALOGUE_CONTINUE
            case eUISoundType.DIALOGUE_CONTINUE:
                return FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.DialogueContinueButtonEvent;

            // GENERIC_BUTTON_CLICK
            case eUISoundType.GENERIC_BUTTON_CLICK:
                return FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.GeneralButtonClickEvent;
            
            // GENERIC_BUTTON_X_CLICK
            case eUISoundType.GENERIC_BUTTON_X_CLICK:
                return FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.GeneralXButtonClickEvent;
            
            // GENERIC_NUMBER_ON_MAP_CLICK
            case eUISoundType.GENERIC_NUMBER_ON_MAP_CLICK:
                return FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.GenericNumberOnMapButtonEvent;
            
            default:
                return _fMODEvent;
        }
    }
}
