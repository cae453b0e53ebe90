/*
 * Starts a looping citizen sound from the default descriptor's event on Start and stops and
 * releases it on destroy. Each frame, Update checks whether the object's screen position lies
 * inside the main camera's pixel bounds. Only on a change does it set the event's on_screen
 * parameter: 1 on leaving the screen, 0 on entering.
 */
using UnityEngine;

public class FMODCitizenLoopSound : MonoBehaviour
{
    /// <summary>
    /// Stays null when the event name does not resolve, so every later use checks HasValue.
    /// </summary>
    FMOD.Studio.EventInstance? _loopInstance;
    /// <summary>
    /// Starts true, so a first frame on screen writes 0 again, while a first frame off screen
    /// writes nothing and on_screen keeps the 0 from Start.
    /// </summary>
    private bool _isOutOfScreen = true;
    
    void Start()
    {
        // @fmod, use a default fmod event for the moment
        string fmodEvent = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.CitizenEvent;
        var eventFullname = FMODAudioManager.GetDefaultDesc().GetEvent(fmodEvent);
        if (eventFullname != null)
        {
            _loopInstance = FMODUnity.RuntimeManager.CreateInstance(eventFullname);
            
            _loopInstance.Value.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));
            _loopInstance.Value.start();
            _loopInstance.Value.setParameterValue("on_screen", 0);
        }
    }

    private void OnDestroy()
    {
        if (_loopInstance.HasValue)
        {
            _loopInstance.Value.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            _loopInstance.Value.release();
        }
    }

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
                if (_loopInstance.HasValue)
                {
                    _loopInstance.Value.setParameterValue("on_screen", 1);
                }
            }
        }
        else
        {
            if (_isOutOfScreen)
            {
                _isOutOfScreen = false;
                if (_loopInstance.HasValue)
                {
                    _loopInstance.Value.setParameterValue("on_screen", 0);
                }
            }
        }
    }
}
