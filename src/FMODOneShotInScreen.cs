/*
 * Plays a one-shot sound each time the object's position moves from outside the main camera's
 * pixel rectangle to inside it. The event comes from a preset type when one is chosen, and
 * otherwise from the free-text name. With _enableOnce set, the component disables itself after the
 * first play, which stops Update.
 */
using UnityEngine;

public class FMODOneShotInScreen : MonoBehaviour
{
    internal enum eSoundType
    {
        NONE = 0,
        
        // BOSS_3 THREE
        MINI_BOSS_THREE_ELEVATOR = 5000,
    }
    [Header("If you pick  a type, this will have the high priority than _fmodOneShot")]
    [SerializeField] eSoundType _fMODType = eSoundType.NONE;
    [SerializeField] string _fmodOneShot;
    [SerializeField] bool _enableOnce = true;
    /// <summary>
    /// Starts true, so an object already on screen plays on its first frame.
    /// </summary>
    private bool _isOutOfScreen = true;

    private void Update()
    {
        var viewPortPos = Camera.main.WorldToScreenPoint(transform.position);
        // test position is in screen
        if (viewPortPos.x < 0 ||
            viewPortPos.y < 0 ||
            viewPortPos.x > Camera.main.pixelWidth ||
            viewPortPos.y > Camera.main.pixelHeight)
        {
            if (!_isOutOfScreen)
            {
                _isOutOfScreen = true;
            }
        }
        else
        {
            if (_isOutOfScreen)
            {
                _isOutOfScreen = false;
                FMODAudioManager.Get().PlayOneShot(GetEventBySoundType());
                // One shot only once, so disable self after play once
                if (_enableOnce)
                {
                    enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// NONE and any value without its own case fall back to _fmodOneShot.
    /// </summary>
    private string GetEventBySoundType()
    {
        switch (_fMODType)
        {
            case eSoundType.NONE:
                return _fmodOneShot;
            case eSoundType.MINI_BOSS_THREE_ELEVATOR:
                return FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.ElevatorFadeInEvent;
            default:
                return _fmodOneShot;
        }
    }
}
