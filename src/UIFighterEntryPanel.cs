/*
 * Drives the pre-fight overlay: fake loading text, the tap-to-start prompt, the three challenge
 * goals and the countdown animator. Awake registers the singleton, hides the countdown and corner
 * texts, and initialises the challenge list before any other call uses it. Get falls back to
 * FindObjectOfType when Awake has not run yet. DoStartCountingByAnimator enables the animator and
 * hooks its callback onto FighterEntry_ShowFightEvents. Whoever raises that event then runs the
 * callback once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIFighterEntryPanel : MonoBehaviour
{
    static private UIFighterEntryPanel ms_Instance;
    public System.Action FighterEntry_ShowFightEvents;

    [SerializeField]
    private Text _centerText1;

    [SerializeField]
    private Text _centerText2;

    [SerializeField]
    private TMPro.TextMeshProUGUI _cornerText;

    [SerializeField]
    private Ellerel.UI.CustomStructure.ChallengeInfos _infos;

    [SerializeField]
    private TMPro.TextMeshProUGUI lab_Fight;

    [SerializeField]
    private Animator _countDownAnimator;

    //awake
    void Awake()
    {
        ms_Instance = this;

        // The countdown stays hidden until DoStartCountingByAnimator turns it on.
        _countDownAnimator.gameObject.SetActive(false);

        _infos.Initial();

        DeactiveAll();
    }

    public void DeactiveAll()
    {
        _cornerText.gameObject.SetActive(false);
        _centerText1.gameObject.SetActive(false);
        _centerText2.gameObject.SetActive(false);
    }

    public void SetChallengeMessage()
    {
        // set goal text
        _infos.SetMessage(0, StageDataMgr.Instance.GetNowStageGoalString(1), 
            StageDataMgr.Instance.GetChallengeCheckMarkState(0)); // Check Mark

        _infos.SetMessage(1, StageDataMgr.Instance.GetNowStageGoalString(2), 
            StageDataMgr.Instance.GetChallengeCheckMarkState(1)); // Check Mark

        _infos.SetMessage(2, StageDataMgr.Instance.GetNowStageGoalString(3), 
            StageDataMgr.Instance.GetChallengeCheckMarkState(2)); // Check Mark

        _infos.Activate();
    }

    public void FadeChallengeMessage()
    {
        _infos.FadeOut();
    }

    public void DoFakeLoading(System.Action completeCallback)
    {
        _cornerText.text = StringDataMgr.Instance.GetString("Str_Loading_01") + "...";

        this.SetDelayCall(2f, completeCallback);

        _cornerText.gameObject.SetActive(true);
    }

    public void ShowTapToStartText()
    {
        _cornerText.text = StringDataMgr.Instance.GetString("Str_Loading_02");

        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            // With a controller connected, this replaces the text set just above with a sprite
            // prefix and another string.
            _cornerText.text = "<sprite=3>    " + StringDataMgr.Instance.GetString("Str_Loading_04");
        } // if

        _cornerText.gameObject.SetActive(true);
    }

    public void HideTapToStartText()
    {
        _cornerText.gameObject.SetActive(false);
    }

    public void DoStartCountingByAnimator(System.Action completeCallback)
    {
        System.Action a = () =>
        {
            // Setting the whole event to null before invoking makes it fire only once. It also
            // drops every other subscriber.
            FighterEntry_ShowFightEvents = null;

            completeCallback.Invoke();
        };

        FighterEntry_ShowFightEvents += a;

        lab_Fight.text = StringDataMgr.Instance.GetString("Str_Loading_03") + "!";

        _countDownAnimator.gameObject.SetActive(true);
    }

    public void DeactivateCountDownAnimator()
    {
        _countDownAnimator.gameObject.SetActive(false);
    }

    static public UIFighterEntryPanel Get()
    {
        if (ms_Instance == null)
            ms_Instance = FindObjectOfType<UIFighterEntryPanel>();

        return ms_Instance;
    }
}
