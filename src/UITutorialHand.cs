/*
 * Drives a tutorial pointer overlay. Each Call method places the win_HandGRP root, shows it, and
 * sets a bool on the hand, joycon or controller animator, picking the controller graphics when
 * GlobalManager reports a connected controller. Swipe calls store a completion callback in the
 * static SwipeCompleteEvent and schedule the private Reset through SetDelayCall, cancelling any
 * earlier pending Reset first. Reset hides the overlay, turns off the trail and swipe effects, and
 * fires that callback once. Awake must run before any positioning call, because it caches the
 * RectTransform those calls write to.
 */
using UnityEngine;
using UnityEngine.Events;
using Ellerel;

public class UITutorialHand : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; with several instances, the last one to wake is the one other scripts reach.
    /// </summary>
    public static UITutorialHand Instance { get; private set; }
    /// <summary>
    /// Completion callback for the current swipe. A new swipe overwrites any callback not yet
    /// fired, and Reset clears it before invoking it.
    /// </summary>
    public static System.Action SwipeCompleteEvent;
    [SerializeField]
    public GameObject win_HandGRP;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private Animator _joyconAnimator;
    [SerializeField]
    private Animator _controllerAnimator;
    [SerializeField]
    private Animator _controllerBtnPressAnimator;
    [SerializeField]
    private Animator _controllerAnimator2;
    [SerializeField]
    private Animator _controllerBtnPressAnimator2;
    /// <summary>
    /// Cached from win_HandGRP in Awake and null before then, so positioning calls made earlier
    /// would throw.
    /// </summary>
    RectTransform HandGRP_RectTransform;
    /// <summary>
    /// One-shot flag read only by the controller branch of CallSwiping_Right. When true, that
    /// branch picks L_Up instead of L_Left and clears the flag, so only the next such swipe is
    /// affected.
    /// </summary>
    public bool CounterB3Enemy;

    private void Awake()
    {
        Instance = this;
        HandGRP_RectTransform = win_HandGRP.gameObject.transform as RectTransform;
    }

    // Start is called before the first frame update
    void Start()
    {

    }


    /// <summary>
    /// 指拿起時手指的位置
    /// </summary>
    /// <param name="pos">Position.</param>
    public void CallFingerDown( Vector2 pos )
    {
        HandGRP_RectTransform.anchoredPosition = new Vector2(pos.x, pos.y);
        // Positions the hand first, then reuses the show-and-tap logic of the overload below.
        CallFingerDown();
    }

    /// <summary>
    /// 指向螢幕
    /// </summary>
    public void CallFingerDown()
    {
        win_HandGRP.SetActive( true );
        this._animator.SetBool( "tap", true );
    }

    public void BackToFingerUp()
    {
        win_HandGRP.SetActive( true );
        this._animator.SetBool( "lift", true );
    }

    public void CallTapping( Vector2 pos )
    {
        HandGRP_RectTransform.anchoredPosition = new Vector2(pos.x, pos.y);
        win_HandGRP.SetActive( true );
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            this._animator.gameObject.SetActive(false);
            this._controllerAnimator.gameObject.SetActive(true);
            _controllerAnimator.SetBool("TapX", true);
            // Deactivating and reactivating the button-press object restarts its Animator from its
            // default state, so the SingleTap press plays from the start even if it was already
            // showing.
            _controllerBtnPressAnimator.gameObject.SetActive(false);
            _controllerBtnPressAnimator.gameObject.SetActive(true);
            _controllerBtnPressAnimator.SetBool("SingleTap",true);
        }
        else
        {
            // The touch path leaves object activation as it is and only sets the repeat-tap bool
            // on the hand animator.
            this._animator.SetBool("repeat tap on", true);
        }
      
    }

    public void CloseTapping()
    {
        // When the overlay is already hidden, Reset is skipped, along with its animator, effect
        // and callback handling.
        if( win_HandGRP.activeSelf == false ) return;
        this.Reset();
    }

    public void CallSwiping_Right( Vector2 pos, System.Action CompleteEvent )
    {
        SwipeCompleteEvent = CompleteEvent;
        HandGRP_RectTransform.anchoredPosition = new Vector2( pos.x, pos.y );
        win_HandGRP.SetActive( true );
        // Cancels a Reset still pending from an earlier swipe, so the new swipe is not cut short
        // and only the Reset scheduled below runs.
        this.RemoveDelayCall( this.Reset );
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            // The controller graphic is offset from the touch position; for example, pos (0, 0)
            // lands at (150, -100).
            HandGRP_RectTransform.anchoredPosition = new Vector2(pos.x+150, pos.y-100);
            this._animator.gameObject.SetActive(false);
            this._controllerAnimator.gameObject.SetActive(true);
            if (CounterB3Enemy)
            {
                _controllerAnimator.SetBool("L_Up", true);
                CounterB3Enemy = false;
            }
            else
            {
                _controllerAnimator.SetBool("L_Left", true);
            }

            // Both branches end the same way: after the 0.8 delay, Reset hides the hand and
            // invokes SwipeCompleteEvent.
            this.SetDelayCall(0.8f, this.Reset, 0, true);
        }
        else
        {
            // Only the touch path turns on the hand trail and swipe effect, and Reset turns them
            // off again.
            EllerelUGUIParticleManager.Get().EnableTutorialHandTrail = true;
            EllerelUGUIParticleManager.Get().EnableSwipeEffect(null);
            this._animator.SetBool("swipe rt", true);
            this.SetDelayCall(0.8f, this.Reset, 0, true);
        }
      
    }
    public void CallSwiping_Up(Vector2 pos, System.Action CompleteEvent)
    {
        SwipeCompleteEvent = CompleteEvent;
        HandGRP_RectTransform.anchoredPosition = new Vector2(pos.x, pos.y);
        win_HandGRP.SetActive(true);
        this._animator.SetBool("swipe up", true);
        // Unlike the right swipe, this always uses the hand animator and has no controller branch.
        this.RemoveDelayCall(this.Reset);
        this.SetDelayCall(0.8f, this.Reset, 0, true);
    }

    /// <summary>
    /// (right) joycon = ZR move
    /// </summary>
    public void CallRightJoyconHitting()
    {
        win_HandGRP.SetActive( true );
        // Hides the hand and controller objects so that only the joycon graphic shows.
        this._animator.gameObject.SetActive( false );
        this._controllerAnimator.gameObject.SetActive(false);
        this._joyconAnimator.gameObject.SetActive( true );
        this._joyconAnimator.SetBool( "RJoyconDw", true );
    }

    /// <summary>
    /// (right) joycon = ZR edit
    /// </summary>
    public void CallRightJoyconZRHolding()
    {
        win_HandGRP.SetActive( true );
        this._animator.gameObject.SetActive( false );
        this._controllerAnimator.gameObject.SetActive(false);
        this._joyconAnimator.gameObject.SetActive( true );
        this._joyconAnimator.SetBool( "ToRJoyconIdle", true );
    }


    /// <summary>
    /// 設置提示文字
    /// </summary>
    /// <param name="des">Des.</param>
    public void SetText(string des)
    {
        // Text is written only when a controller is connected; otherwise the call does nothing.
        // The label is found by child name under the controller animator on every call, so
        // renaming that child makes Find return null.
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            var text= _controllerAnimator.transform.Find("TextMeshPro Text").GetComponent<TMPro.TextMeshProUGUI>();
            text.gameObject.SetActive(true);
            text.text = des;
        }

    }

    /// <summary>
    ///手把按壓教學
    /// </summary>
    public void CallControllerLTRTHolding()
    {
        win_HandGRP.SetActive(true);
        this._animator.gameObject.SetActive(false);
        this._joyconAnimator.gameObject.SetActive(false);
        this._controllerAnimator.gameObject.SetActive(true);
        // Uses both controller animators and both button-press animators together, one pair per
        // trigger.
        this._controllerAnimator2.gameObject.SetActive(true);
        _controllerAnimator.SetBool("HoldLT",true);
        _controllerAnimator2.SetBool("HoldRT", true);
        _controllerBtnPressAnimator.SetBool("Hold",true);
        _controllerBtnPressAnimator2.SetBool("Hold",true );
    }

    /// <summary>
    ///手把拖移鼠刀教學
    /// </summary>
    public void CallControllerDragKO()
    {
        
        // Uses a fixed anchored position instead of one supplied by the caller.
        win_HandGRP.GetComponent<RectTransform>().anchoredPosition = new Vector2(130, -200);
        win_HandGRP.SetActive(true);
        this._joyconAnimator.gameObject.SetActive(false);
        this._controllerAnimator.gameObject.SetActive(true);
        _controllerAnimator.SetBool("L_Up", true);
        this._controllerAnimator2.gameObject.SetActive(false);
        // The label is the localized string followed by TextMeshPro inline sprite tags, routed
        // through SetText, so it appears only with a connected controller.
        Instance.SetText(StringDataMgr.Instance.GetString("Str_TutIcon_01") + "     <sprite=33 tint=1>+   <sprite=34 tint=1>");
    }

    public void CallControllerCharging()
    {

        win_HandGRP.SetActive(true);
        this._animator.gameObject.SetActive(false);
        this._joyconAnimator.gameObject.SetActive(false);
        this._controllerAnimator.gameObject.SetActive(true);
        _controllerAnimator.SetBool("TapX", true);
        // Like the controller branch of CallTapping, but the press animator is held instead of
        // single-tapped and is not restarted first.
        _controllerBtnPressAnimator.SetBool("Hold", true);
    }

    public void CallControllerChargeAttackHint()
    {

        win_HandGRP.SetActive(true);
        this._animator.gameObject.SetActive(false);
        this._joyconAnimator.gameObject.SetActive(false);
        this._controllerAnimator.gameObject.SetActive(true);
        _controllerBtnPressAnimator.SetBool("SingleTap", true);
    }

    private void Reset()
    {
        // Sets lift on the hand animator and reset on the joycon animator, whichever one was in
        // use, before hiding the root.
        this._animator.SetBool( "lift", true );
        this._joyconAnimator.SetBool( "reset", true );
        this.win_HandGRP.SetActive( false );

        EllerelUGUIParticleManager.Get().EnableTutorialHandTrail = false;
        EllerelUGUIManager.Get().DisableSwipeEffect();

        if (SwipeCompleteEvent != null)
        {
            // Copied and cleared before the call, so a callback that starts another swipe can
            // store its own callback without it being wiped here; this also stops the same
            // callback from firing twice.
            System.Action completeEvent = SwipeCompleteEvent;
            SwipeCompleteEvent = null;
            completeEvent();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
