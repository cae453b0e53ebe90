using UnityEngine;

/// <summary>
/// Tracks the step of the guided tutorial (eTutorialState) that the combat, store and runner
/// scripts check; outside the tutorial the step is NONE. Besides the step it keeps:
/// - TargetBtn: the one UI button the current step lets the player press (BtnCheck lets only it
///   through; once pressed, any button works again);
/// - the attack counts of the timed-attack step;
/// - the special-attack lesson: TeachBreak pauses the fight and shows the direction to swipe for
///   the attacking enemy, and only then may the player block (CanDoBreakAtk_Tutorial).
/// A scene without a tutorial gets a hidden instance whose step stays NONE.
/// </summary>
public class NewTutorialMgr : MonoBehaviour
{
    private static NewTutorialMgr ms_Instance;

    public GameObject TargetBtn;

    public int PerfectTimeAtkCount;
    public int NormalAtkCount;

    private eTutorialState _currentState = eTutorialState.NONE;
    private bool _isTeachingBreak;

    public static NewTutorialMgr Instance
    {
        get
        {
            if (ms_Instance == null)
            {
                ms_Instance = FindObjectOfType<NewTutorialMgr>();
            }
            if (ms_Instance == null)
            {
                ms_Instance = new GameObject("NewTutorialMgr").AddComponent<NewTutorialMgr>();
            }
            return ms_Instance;
        }
    }

    public eTutorialState CurrentState
    {
        get { return _currentState; }
    }

    private void Awake()
    {
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    /// <summary>
    /// Moves the tutorial to the given step. A new step starts with no button target and, for the
    /// timed-attack step, with its counts at zero.
    /// </summary>
    public void DoTutorial(eTutorialState state)
    {
        Debug.Log("Tutorial step: " + _currentState + " -> " + state);
        _currentState = state;
        TargetBtn = null;
        _isTeachingBreak = false;

        if (state == eTutorialState.TIME_ATK)
        {
            PerfectTimeAtkCount = 0;
            NormalAtkCount = 0;
        }
    }

    /// <summary>
    /// Whether the button may act now: always when no button is targeted; otherwise only the
    /// target, which pressing releases.
    /// </summary>
    public bool BtnCheck(GameObject btn)
    {
        if (TargetBtn == null)
        {
            return true;
        }
        if (btn == TargetBtn)
        {
            TargetBtn = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Calls the method of this manager with that name after the delay (e.g. "TeachBreak").
    /// </summary>
    public void DelayCall(float sec, string funName)
    {
        Invoke(funName, sec);
    }

    /// <summary>
    /// The special-attack enemy is winding up: the fight holds still and the arrow of the swipe
    /// that blocks this enemy shows (up for a large enemy, left for a medium, right for a small).
    /// </summary>
    public void TeachBreak()
    {
        if (_currentState != eTutorialState.SPECIAL_ATK)
        {
            return;
        }

        EnemyCtrlPhase4 enemy = PrototypePhase4Manager.Instance.SpeciakAttackEnemy;
        if (enemy == null)
        {
            return;
        }

        _isTeachingBreak = true;
        PrototypePhase4Manager.Instance.EnableSlowMotion(this, 0f);

        UITutorial tutorialUI = UITutorial.Instance;
        if (tutorialUI != null)
        {
            SetActive(tutorialUI.pic_Arrow_Up, enemy.EnemyType == eEnemyType.LARGE);
            SetActive(tutorialUI.pic_Arrow_Left, enemy.EnemyType == eEnemyType.MEDIUM);
            SetActive(tutorialUI.pic_Arrow_Right, enemy.EnemyType == eEnemyType.SMALL);
            tutorialUI.TutorialMsg("Swipe the way the arrow points to block the attack");
        }
    }

    /// <summary>
    /// In the special-attack step the player may block only once the lesson is showing.
    /// </summary>
    public bool CanDoBreakAtk_Tutorial(eInputDirection inputDirection)
    {
        return _isTeachingBreak;
    }

    /// <summary>
    /// The player blocked: the hint goes away and the fight runs on.
    /// </summary>
    public void TeachBreakSuccess()
    {
        if (!_isTeachingBreak)
        {
            return;
        }

        _isTeachingBreak = false;
        PrototypePhase4Manager.Instance.DisableSlowMotion(this);

        UITutorial tutorialUI = UITutorial.Instance;
        if (tutorialUI != null)
        {
            SetActive(tutorialUI.pic_Arrow_Up, false);
            SetActive(tutorialUI.pic_Arrow_Left, false);
            SetActive(tutorialUI.pic_Arrow_Right, false);
            tutorialUI.TutorialMsg(string.Empty);
        }
    }

    private static void SetActive(GameObject go, bool active)
    {
        if (go != null)
        {
            go.SetActive(active);
        }
    }
}
