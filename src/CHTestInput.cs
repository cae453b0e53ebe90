/*
 * Turns arrow keys into screen gestures for the player's action controller and throttles them with
 * an attack timer. Update advances the timer, and a gesture is passed on only once the hit-frame
 * share of the attack length has passed; early presses push the timer negative as a penalty. Awake
 * subscribes to the player's willHit event and OnDestroy unsubscribes, so both need the same
 * _player.
 */
using UnityEngine;

public class CHTestInput : MonoBehaviour
{

    [SerializeField] private PlayerManager _player;


    //How fast a player is really input new input once the attack animation is resumed. If too low, player will buttonmash the entire the animation and the action won't be complete till the player
    //is already in a new attack animation.
    private float timeSinceLastAttack;
    [SerializeField] private float attackAnimationLength = 1f;
    [SerializeField] private float attackActionPercentage = 0.37f;  //hit frames
    [SerializeField] private float buttonMashPenalty = 0.5f;


    private bool IsChaining
    {
        get { return false; }
    }


    private void Awake()
    {
        if (_player == null)
            return;

        ActionEventManager actionEvents = _player.ActionEvents;
        if (actionEvents != null)
        {
            actionEvents.willHit += ShowSmearEffects;
        }
    }


    private void OnDestroy()
    {
        if (_player == null)
            return;


        ActionEventManager actionEvents = _player.ActionEvents;
        if (actionEvents != null)
        {
            actionEvents.willHit -= ShowSmearEffects;
        }
        _player = null;
    }


    void Update()
    {
        if (_player == null)
            return;


        //Process timer
        if (timeSinceLastAttack < attackAnimationLength)
        {
            timeSinceLastAttack += Time.deltaTime;
            // Clamped at the attack length so the timer stops growing once idle.
            if (timeSinceLastAttack >= attackAnimationLength)
            {
                timeSinceLastAttack = attackAnimationLength;
            }
        }


        // With length 1 and percentage 0.37, input is accepted once 0.37 s have passed since the
        // last accepted gesture.
        bool canPerformInput = timeSinceLastAttack >= (attackAnimationLength * attackActionPercentage);


        PlayerActionController playerActionControl = _player.ActionControl;
        if (playerActionControl != null)
        {
            ScreenGestures detectedGesture = ScreenGestures.None;


            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                detectedGesture = ScreenGestures.Tap;
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                // The dodge is set on any Up press, before and regardless of the timing check
                // below.
                playerActionControl.SetPlayerDodge();
                detectedGesture = ScreenGestures.SwipeUp;
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                detectedGesture = ScreenGestures.SwipeRight;
            }

            if (detectedGesture != ScreenGestures.None)
            {
                if (canPerformInput)
                {
                    playerActionControl.HandlePlayerInput(detectedGesture);
                    timeSinceLastAttack = 0f;
                }
                else
                {
                    // A press before that point sets the timer to -0.5, so with defaults the next
                    // gesture waits 0.87 s.
                    timeSinceLastAttack = -buttonMashPenalty;
                }
            }
        }
    }



    /// <summary>
    /// Runs on willHit; OnDestroy unsubscribes before clearing _player.
    /// </summary>
    private void ShowSmearEffects(Animator sourceAnimator, AnimationEvent events)
    {
        RigDictionary rigDictionary = _player.RigDictionary;
        if (rigDictionary == null)
            return;


        // The animation event's string parameter names the rig bone to look up.
        Transform effectSource = rigDictionary.FindRigTransformByName(events.stringParameter);
        if (effectSource != null)
        {
        }
    }
}
