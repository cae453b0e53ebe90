/*
 * Cinematic letterbox mode. Active locks gamepad and motion input, plays the in animation, turns
 * off input effects and the HUD, and darkens the scene while keeping the player and current
 * enemies visible. Deactive unlocks input, plays the out animation, restores the effects and HUD,
 * and fades the darkening out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class UILetterBox : MonoBehaviour
{
    [SerializeField] GameObject win_LetterBox;
    [SerializeField] Animator _animator;
    public static UILetterBox Instance { get; private set; }
    /// <summary>
    /// True between Active and Deactive.
    /// </summary>
    public bool IsLetterboxing = false;
    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void Active()
    {
        // Input stays locked until Deactive.
        GamepadController.Get().ControllerInputLock = true;
        MotionController.Get().MotionInputLock = true;
        _animator.SetBool("animate in", true);
        IsLetterboxing = true;

        HamsterdamUGUIManager.Get().DisableInputEffects();
        HamsterdamUGUIManager.Get().DisableTIAInputEffects();
        HamsterdamUGUIManager.Get().DisableTIASwipeEffect();

        UILifeMeter.Instance.GetUIRoot().SetActive(false);
        UICollectedSeed.Get().transform.parent.gameObject.SetActive(false);

        BlackBlockerEffect.Get().Initial();
        BlackBlockerEffect.Get().FadeIn(0.5f, 1.0f);
        BlackBlockerEffect.Get().SetVisible(PlayerCtrlPhase4.Instance.gameObject);

        // Only enemies in LstEnemySet at the moment of the call are kept visible above the
        // blocker; enemies added later are not.
        for(int i = 0 ; i < PrototypePhase4Manager.Instance.LstEnemySet.Count ; i++)
        {
            BlackBlockerEffect.Get().SetVisible(PrototypePhase4Manager.Instance.LstEnemySet[i].gameObject);
        }

    }

    public void Deactive()
    {
        GamepadController.Get().ControllerInputLock = false;
        MotionController.Get().MotionInputLock = false;

        _animator.SetBool("animate out", true);
        IsLetterboxing = false;

        HamsterdamUGUIManager.Get().EnableInputEffects();
        HamsterdamUGUIManager.Get().EnableTIAInputEffects();
        HamsterdamUGUIManager.Get().EnableTIASwipeEffect();
        UILifeMeter.Instance.GetUIRoot().SetActive(true);
        UICollectedSeed.Get().transform.parent.gameObject.SetActive(true);

        BlackBlockerEffect.Get().FadeOut(1.0f);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
