/*
 * Drives an on-screen tutorial hint that shows either a touch-hand animation or a controller
 * animation, depending on whether GlobalManager reports a connected XBox controller. Three hint
 * kinds (mashing, directional swipe and a train tap) each have a Call method that positions this
 * RectTransform, activates one animator and sets its flag, plus a Disable method that hides every
 * animator and resets StageDataMgr's tutorial duration ratio to 1. On touch, the swipe hint
 * repeats through a delayed SwipeComplete call until it is disabled. The train hint fades and
 * slides the hand with two DOTween tweens, which OnDestroy kills along with any pending delayed
 * call.
 */
using DG.Tweening;
using Ellerel.UI.CustomStructure;

using UnityEngine;
using UnityEngine.UI;

public class TIATutorialIconCtrl : MonoBehaviour
{
    /// <summary>
    /// Remembers the last requested direction so that each SwipeComplete callback replays the same
    /// swipe; it starts as SWIPE_DOWN.
    /// </summary>
    ePreciseSwipeType TeacDir = ePreciseSwipeType.SWIPE_DOWN;
    [SerializeField] Animator _touchHintAnimator = null;
    [SerializeField] Animator _joyconHintAnimator = null;
    [SerializeField] Animator _controllerHintAnimator = null;

    /// <summary>
    /// Both tweens are kept so that a repeated call or OnDestroy can kill the running one before
    /// another starts.
    /// </summary>
    private Tween _fingerPosTween = null;
    private Tween _fingerColorTween = null;
    /// <summary>
    /// Latches the train hint to a single run: nothing in this class clears it, so only the first
    /// CallTutorialTrainHint call acts.
    /// </summary>
    bool _beCallOnce = false;

    void OnDestroy()
    {
        // Cancels a pending swipe repeat so that it cannot fire on a destroyed object.
        EllerelExtensions.RemoveDelayCall(this, SwipeComplete);

        _fingerPosTween.Kill();
        _fingerColorTween.Kill();
    }

    void Start()
    {
    }

    /************** Frantic ********************/
    public void CallFranticHint(Vector2 pos)
    {
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            _controllerHintAnimator.gameObject.SetActive(true);

            // The controller icon sits offset from the target: pos (200, 300) places it at (300,
            // 160).
            GetComponent<RectTransform>().anchoredPosition = pos + new Vector2(100, -140);
            _controllerHintAnimator.SetBool("TapX", true);
        }
        else
        {
            _touchHintAnimator.gameObject.SetActive(true);
            GetComponent<RectTransform>().anchoredPosition = pos;
            _touchHintAnimator.SetBool("mashing", true);
        }
    }

    public void DisableFranticHint()
    {
        // Restores the tutorial duration ratio to its neutral value of 1 whenever this hint is
        // dismissed.
        StageDataMgr.Instance.ExtendTIATutorialDurationRatio = 1.0f;

        // The lift flag is set before the object is deactivated.
        _touchHintAnimator.SetBool("lift", true);

        _touchHintAnimator.gameObject.SetActive(false);
        _joyconHintAnimator.gameObject.SetActive(false);
        _controllerHintAnimator.gameObject.SetActive(false);
    }

    /*******************************************/

    /************** Swiping ********************/
    public void CallSwipingHint(ePreciseSwipeType dir)
    {
        TeacDir = dir;

        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(100, -70);
            _controllerHintAnimator.gameObject.SetActive(true);
        }
        else
        {
            _touchHintAnimator.gameObject.SetActive(true);
        }
        // The parameterless overload dispatches on TeacDir and is also the re-entry point that
        // SwipeComplete uses for the repeat loop.
        CallSwipingHint();
    }

    void CallSwipingHint()
    {
        // Any value other than the four listed directions falls through without starting an
        // animation.
        switch (TeacDir)
        {
            case ePreciseSwipeType.SWIPE_RIGHT: CallSwiping_Right(); break;
            case ePreciseSwipeType.SWIPE_LEFT: CallSwiping_Left(); break;
            case ePreciseSwipeType.SWIPE_UP: CallSwiping_Up(); break;
            case ePreciseSwipeType.SWIPE_DOWN: CallSwiping_Down(); break;
        }
    }

    public void DisableSwipingHint()
    {
        // Removing the delayed SwipeComplete is what ends the touch repeat loop; hiding the
        // animator alone would not stop the callbacks.
        EllerelExtensions.RemoveDelayCall(this, SwipeComplete);

        StageDataMgr.Instance.ExtendTIATutorialDurationRatio = 1.0f;

        _touchHintAnimator.SetBool("lift", true);

        _touchHintAnimator.gameObject.SetActive(false);
        _controllerHintAnimator.gameObject.SetActive(false);
        _joyconHintAnimator.gameObject.SetActive(false);
    }

    void CallSwiping_Right()
    {
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            // On controller the flag stays set and no delayed call is scheduled, so this branch
            // runs once instead of looping.
            _controllerHintAnimator.SetBool("L_Right", true);
        }
        else
        {
            _touchHintAnimator.SetBool("swipe rt", true);
            // Clears any earlier scheduled SwipeComplete before scheduling a new one, so repeated
            // calls keep a single pending callback instead of stacking them.
            EllerelExtensions.RemoveDelayCall(this, SwipeComplete);
            EllerelExtensions.SetDelayCall(this, 0.8f, SwipeComplete, 0, true);
        }
    }

    void CallSwiping_Left()
    {
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            _controllerHintAnimator.SetBool("L_Left", true);
        }
        else
        {
            _touchHintAnimator.SetBool("swipe lf", true);
            EllerelExtensions.RemoveDelayCall(this, SwipeComplete);
            EllerelExtensions.SetDelayCall(this, 0.8f, SwipeComplete, 0, true);
        }
    }

    void CallSwiping_Up()
    {
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            _controllerHintAnimator.SetBool("L_Up", true);
        }
        else
        {
            _touchHintAnimator.SetBool("swipe up", true);
            EllerelExtensions.RemoveDelayCall(this, SwipeComplete);
            EllerelExtensions.SetDelayCall(this, 0.8f, SwipeComplete, 0, true);
        }
    }

    void CallSwiping_Down()
    {
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            _controllerHintAnimator.SetBool("L_Down", true);
        }
        else
        {
            _touchHintAnimator.SetBool("swipe dw", true);
            EllerelExtensions.RemoveDelayCall(this, SwipeComplete);
            EllerelExtensions.SetDelayCall(this, 0.8f, SwipeComplete, 0, true);
        }
    }

    /// <summary>
    /// Sets lift on the touch hand and then replays the stored direction, which schedules the next
    /// SwipeComplete 0.8 seconds later; this cycle continues until DisableSwipingHint removes the
    /// pending call.
    /// </summary>
    void SwipeComplete()
    {
        _touchHintAnimator.SetBool("lift", true);

        CallSwipingHint();
    }

    /*******************************************/

    /************ TutorialTrain ****************/
    public void CallTutorialTrainHint(Vector3 yellowDotPos)
    {
        if (_beCallOnce)
        {
            return;
        }
        _beCallOnce = true;

        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(100, -50);

            // The controller hint appears only after a one-second delay; DisableTrainHint removes
            // this pending call if it runs first.
            EllerelExtensions.SetDelayCall(this, 1.0f, OpenControllerTrainHint, 0, false);
        }
        else
        {
            // Moves to the yellow dot's world position first, and then nudges the anchored
            // position by (20, -50), so that an anchored result of (120, -30) becomes (140, -80).
            GetComponent<RectTransform>().transform.position = yellowDotPos;

            GetComponent<RectTransform>().anchoredPosition += new Vector2(20, -50);
            Color HandColor = _touchHintAnimator.gameObject.GetComponent<Image>().color;
            // Alpha starts at 0 so that the hand can fade in without popping into view.
            _touchHintAnimator.gameObject.GetComponent<Image>().color = new Color(HandColor.r, HandColor.g, HandColor.b, 0.0f);
            _touchHintAnimator.gameObject.SetActive(true);

            float CurrentA = 0.0f;

            _fingerColorTween.Kill();
            // Tweens a local alpha from 0 to 1 over 0.5 seconds and writes it into the image color
            // on each update; the completion handler forces alpha to exactly 1.
            _fingerColorTween = DOTween.To(() => CurrentA
                                         , localA => CurrentA = localA
                                         , 1.0f
                                         , 0.5f)
                                       .SetEase(Ease.Linear)
                                       .OnUpdate(() =>
                                        {
                                            _touchHintAnimator.gameObject.GetComponent<Image>().color = new Color(HandColor.r, HandColor.g, HandColor.b, CurrentA);
                                        })
                                        .OnComplete(() =>
                                         {
                                             _touchHintAnimator.gameObject.GetComponent<Image>().color = new Color(HandColor.r, HandColor.g, HandColor.b, 1.0f);

                                         })
                                       .Play();

            Vector2 CurrentPos = GetComponent<RectTransform>().anchoredPosition;

            _fingerPosTween.Kill();
            // Slides the anchored position from the nudged start to (0, 0) over 1.6 seconds,
            // easing out, and then triggers the tap animation once it arrives.
            _fingerPosTween = DOTween.To(() => CurrentPos
                                         , localpos => CurrentPos = localpos
                                         , new Vector2(0, 0)
                                         , 1.6f)
                                       .SetEase(Ease.OutQuad)
                                       .OnUpdate(() =>
                                        {
                                            GetComponent<RectTransform>().anchoredPosition = CurrentPos;
                                        })
                                        .OnComplete(() =>
                                         {
                                             GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

                                             _touchHintAnimator.SetBool("tap", true);
                                         })
                                       .Play();
        }
    }

    void OpenJoyconTrainHint()
    {
        // Returns without action when the animator reference is missing; otherwise shows it and
        // sets its RJoyconDw flag.
        if (_joyconHintAnimator == null || _joyconHintAnimator.gameObject == null) { return; }

        _joyconHintAnimator.gameObject.SetActive(true);
        _joyconHintAnimator.SetBool("RJoyconDw", true);
    }

    void OpenControllerTrainHint()
    {
        if (_controllerHintAnimator == null || _controllerHintAnimator.gameObject == null) { return; }

        _controllerHintAnimator.gameObject.SetActive(true);
        _controllerHintAnimator.SetBool("TapX", true);
    }

    public void DisableTrainHint()
    {
        // Removed before the null checks, so a pending delayed open is cancelled even when the
        // method returns early.
        EllerelExtensions.RemoveDelayCall(this, OpenControllerTrainHint);

        // If either the controller or the joycon animator is missing, nothing is hidden, not even
        // the touch hand.
        if (_controllerHintAnimator == null || _controllerHintAnimator.gameObject == null
            || _joyconHintAnimator == null || _joyconHintAnimator.gameObject == null) { return; }

        _touchHintAnimator.SetBool("lift", true);

        _touchHintAnimator.gameObject.SetActive(false);
        _joyconHintAnimator.gameObject.SetActive(false);
        _controllerHintAnimator.gameObject.SetActive(false);
    }

    /*******************************************/

    void Update()
    {
    }
}
