/*
 * Runs a timed circle-drawing challenge under slow motion. Open resets the count, shows the circle
 * and starts a 5-second shrink of the time circle on unscaled time. Each UpdateCircleCount call
 * pops the counter label, and once the fifth pop finishes Close shows "Success!" and makes the
 * player parry the enemy in slot A. If the shrink finishes first it shows "Broken!" and sends that
 * enemy into a regular attack. The label animations share _tween, which is killed before each new
 * one so only one can finish.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIRhythmWhirl : MonoBehaviour
{
    public static UIRhythmWhirl Instance { get; private set; }

    public UIDragCircle DragCircleCtrl;
    public GameObject win_Circle;
    public GameObject grp_Whirl;
    public GameObject pic_TimeCircle;
    public Text lab_Count;

    /// <summary>
    /// Successes this round, reset by Open; reaching 5 leads to Close.
    /// </summary>
    public int CircleCount;

    private void Awake()
    {
        Instance = this;
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Timer tween; Close kills it so a success cancels the failure path in its OnComplete.
    /// </summary>
    DG.Tweening.Tween _tweenOutCircle;

    public void Open()
    {
        DragCircleCtrl.Init();

        CircleCount = 0;
        win_Circle.SetActive(true);
        grp_Whirl.SetActive(true);
        pic_TimeCircle.SetActive(true);
        pic_TimeCircle.transform.localScale = new Vector3(1, 1, 1);
        // Killing the old timer keeps a reopen from firing the previous round's failure callback.
        _tweenOutCircle?.Kill();

        // SetUpdate(true) keeps the 5-second limit in real time despite slow motion; with linear
        // easing the scale tracks time left, e.g. 0.525 after 2.5 s.
        _tweenOutCircle = DG.Tweening.DOTween.To(
            () => {
                return pic_TimeCircle.transform.localScale;
            },
            (localSca) => {
                pic_TimeCircle.transform.localScale = localSca;
            },
            new Vector3(0.05f, 0.05f, 1),
            5
        ).SetEase(Ease.Linear).SetUpdate(true).OnComplete(
            () => {
                pic_TimeCircle.transform.localScale = new Vector3(1, 1, 1);
                pic_TimeCircle.gameObject.SetActive(false);
                grp_Whirl.SetActive(false);
            
                // Kills any running count pop so its OnComplete can't call Close after the round
                // has failed.
                _tween?.Kill();
            
                PrototypePhase4Manager.Instance.DisableSlowMotion(this);
            
                lab_Count.text = "Broken!";
                lab_Count.color = new Color(1, 0, 0);
                lab_Count.gameObject.SetActive(true);
                lab_Count.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            
                // Unlike the others this pop has no SetUpdate(true), so it runs on scaled time;
                // slow motion has just been switched off.
                _tween = DG.Tweening.DOTween.To(
                    () => {
                        return lab_Count.transform.localScale;
                    },
                    (localSca) => {
                        lab_Count.transform.localScale = localSca;
                    },
                    new Vector3(1, 1, 1),
                    0.3f
                ).SetEase(Ease.OutCubic).OnComplete(()=> {

                    lab_Count.gameObject.SetActive(false);
                    win_Circle.SetActive(false);

                    

                    PrototypePhase4Manager.Instance.CurrentEnemyInA.AM.SetBool(HashIDs.ToRegularAttack, true);
                    
                });
            }
        );

        // Both the failure path and Close switch slow motion off again using this same component
        // as owner.
        PrototypePhase4Manager.Instance.EnableSlowMotion(this, 0);
    }

    DG.Tweening.Tween _tween;
    /// <summary>
    /// The five-success check runs in the pop's OnComplete, so Close follows 0.2 s after the fifth
    /// call; a call within that window kills the earlier pop, whose check is then skipped while the
    /// new pop checks the updated count.
    /// </summary>
    public void UpdateCircleCount()
    {
        CircleCount++;
        lab_Count.color = new Color(1, 1, 0);
        lab_Count.text = CircleCount.ToString();
        _tween?.Kill();
        lab_Count.gameObject.SetActive(true);
        _tween = DG.Tweening.DOTween.To(
            () => {
                return lab_Count.transform.localScale;
            },
            (localSca) => {
                lab_Count.transform.localScale = localSca;
            },
            new Vector3(2, 2, 1),
            0.2f
        ).SetEase(Ease.OutBounce).SetUpdate(true).OnComplete(
            () => {
                lab_Count.transform.localScale = new Vector3(1, 1, 1);

                lab_Count.gameObject.SetActive(false);
                if (CircleCount >= 5) {
                    Close();
                }
            }
        );
    }

    /// <summary>
    /// Kills both tweens first so the timer can no longer reach the failure branch once success is
    /// shown.
    /// </summary>
    public void Close()
    {
        PrototypePhase4Manager.Instance.DisableSlowMotion(this);

        _tweenOutCircle?.Kill();
        _tween?.Kill();
        grp_Whirl.SetActive(false);

        lab_Count.text = "Success!";
        lab_Count.color = new Color(1, 1, 0);
        lab_Count.gameObject.SetActive(true);
        lab_Count.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        _tween = DG.Tweening.DOTween.To(
            () => {
                return lab_Count.transform.localScale;
            },
            (localSca) => {
                lab_Count.transform.localScale = localSca;
            },
            new Vector3(1, 1, 1),
            0.3f
        ).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(() => {

            lab_Count.gameObject.SetActive(false);
            win_Circle.SetActive(false);
            pic_TimeCircle.transform.localScale = new Vector3(1, 1, 1);

            // Runs only when the "Success!" pop finishes, i.e. 0.3 s of unscaled time after Close.
            PlayerCtrlPhase4.Instance.ParryA(PrototypePhase4Manager.Instance.CurrentEnemyInA);
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
}
