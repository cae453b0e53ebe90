/*
 * Drives the power gauge, the execute (KO) button and the seed counter animation. SetPowerBar adds
 * power and sets the fill. CheckFillStar compares that fill with each star threshold, writes the
 * highest star reached into ChainMgr.NowPowerStarState, enables KO and lights that many stars.
 * ClickKO reads that shared state to choose how many enemies to execute, stores the seed gain in
 * ChainMgr.ComboToSeed, starts the player's execute animation and calls ExpendPower to drain the
 * gauge. SeedCollectShow later animates ComboToSeed into the counter and then advances to the next
 * encounter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPowerBar : MonoBehaviour
{
    public static UIPowerBar Instance { get; private set; }

    [SerializeField]
    public GameObject win_PowerBar;

    [SerializeField]
    private Image pic_Fill;
    /// <summary>
    /// Defaults to 1000; Start replaces it with the editor value when CtrlPowerBar is set.
    /// </summary>
    public int MaxPowerValue = 1000;
    public int NowPowerValue;

    [SerializeField]
    private RectTransform[] pic_LightStar;
    [SerializeField]
    private RectTransform[] pic_EmptyStar;
    /// <summary>
    /// Fill fraction (0 to 1) at which each star lights. It is indexed in step with FillStarPosX,
    /// pic_LightStar, pic_EmptyStar and the editor's StarPower, so those must be at least this
    /// long.
    /// </summary>
    public float[] TargetFillAmount;
    public float[] FillStarPosX;

    [SerializeField]
    private Text txt_Combo;

    [SerializeField]
    private GameObject btn_KO;

    [SerializeField]
    private Text txt_KO;

    [SerializeField]
    private RectTransform grp_Seed;

    [SerializeField]
    private Text txt_SeedCount;
    [SerializeField]
    private Text txt_Outline;

    /// <summary>
    /// ClickKO sets NowExuNum to 1 and TargetExuNum to the number of chosen enemies.
    /// </summary>
    public int NowExuNum;
    public int TargetExuNum;
    /// <summary>
    /// Cleared and rebuilt on every KO click; the first entry is the enemy the player moves to and
    /// faces.
    /// </summary>
    public List<EnemyCtrl> LstEnemyToExcu = new List<EnemyCtrl>();

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        btn_KO.GetComponent<Button>().onClick.AddListener(() => { ClickKO(btn_KO); });
        // KO stays disabled until CheckFillStar finds at least one star reached.
        btn_KO.GetComponent<Button>().interactable = false;

        if (ParameterEditor_Ver2.Instance.CtrlPowerBar)
        {
            MaxPowerValue = ParameterEditor_Ver2.Instance.MaxPowerValue;
            for(int i = 0; i < TargetFillAmount.Length; i++)
            {
                // The threshold is star power over max power; for example, 300 of 1000 gives 0.3.
                TargetFillAmount[i] = (float)ParameterEditor_Ver2.Instance.StarPower[i] / (float)ParameterEditor_Ver2.Instance.MaxPowerValue;
                // Maps the fraction onto the bar: 0 gives x = -369 and 1 gives 289 (-369 + 658).
                // For example, 0.3 gives -171.6.
                FillStarPosX[i] = -369f + (658f * TargetFillAmount[i]);
                pic_LightStar[i].localPosition = new Vector3(FillStarPosX[i], pic_LightStar[i].localPosition.y, pic_LightStar[i].localPosition.z);
                pic_EmptyStar[i].localPosition = new Vector3(FillStarPosX[i], pic_EmptyStar[i].localPosition.y, pic_EmptyStar[i].localPosition.z);
            }
        }
    }

    #region Seed Show
    public void SeedCollectShow()
    {
        int NowCount = ChainMgr.Instance.ComboToSeed;
        // The current count is parsed back from the label text, so the label must hold an integer
        // or Convert.ToInt32 throws.
        int UICoutCount = System.Convert.ToInt32(txt_SeedCount.text);

        // When there is nothing to add, the game moves straight to the next encounter and skips
        // the animation.
        if (NowCount > 0)
        {
            StartCoroutine(AddSeed(UICoutCount, NowCount, 0.5f));
        }
        else
        {
            PrototypeCoreMechanicMgr.Instance.GoNextEncounter();
        }
    }

    private IEnumerator AddSeed(int NowNum, int NowCombo, float CompleteTime)
    {
        // The counter animates from the shown value up to shown + combo; for example, 40 shown
        // plus 12 combo counts to 52.
        int Target = NowNum + NowCombo;
        if (NowNum < Target)
        {
            // Grows the group by 0.05 per frame until it reaches 0.9, then snaps exactly to 0.9.
            while (grp_Seed.localScale.x < 0.9f)
            {
                grp_Seed.localScale = new Vector3(grp_Seed.localScale.x + 0.05f, grp_Seed.localScale.y + 0.05f, grp_Seed.localScale.z);
                yield return new WaitForSeconds(0);
            }
            grp_Seed.localScale = new Vector3(0.9f, 0.9f, 1);

            float TotalTime = 0;

            // Counts up by one per frame for at most CompleteTime seconds. At 60 fps and 0.5 s
            // this is about 30 steps, so a larger gain jumps straight to Target when time runs
            // out.
            while ((NowNum < Target) && (TotalTime < CompleteTime))
            {
                TotalTime += Time.deltaTime;

                NowNum += 1;
                txt_SeedCount.text = NowNum.ToString();
                txt_Outline.text = NowNum.ToString();
                yield return new WaitForSeconds(0);
            }
            txt_SeedCount.text = Target.ToString();
            txt_Outline.text = Target.ToString();

            // Two pulses to 1.5 scale, 0.1 s each, then a 0.5 s hold before shrinking.
            yield return new WaitForSeconds(0.2f);
            txt_SeedCount.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1);
            txt_Outline.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1);
            yield return new WaitForSeconds(0.1f);
            txt_SeedCount.rectTransform.localScale = new Vector3(1, 1, 1);
            txt_Outline.rectTransform.localScale = new Vector3(1, 1, 1);
            yield return new WaitForSeconds(0.1f);
            txt_SeedCount.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1);
            txt_Outline.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1);
            yield return new WaitForSeconds(0.1f);
            txt_SeedCount.rectTransform.localScale = new Vector3(1, 1, 1);
            txt_Outline.rectTransform.localScale = new Vector3(1, 1, 1);
            yield return new WaitForSeconds(0.5f);

            // Shrinks the group back to 0.8. GoNextEncounter is called only after the whole
            // animation ends.
            while (grp_Seed.localScale.x > 0.8)
            {
                grp_Seed.localScale -= new Vector3(0.05f, 0.05f, 0);
                yield return new WaitForSeconds(0);
            }
            grp_Seed.localScale = new Vector3(0.8f, 0.8f, 1);

            PrototypeCoreMechanicMgr.Instance.GoNextEncounter();
        }
    }
    #endregion

    #region Power Gauge
    public void SetPowerBar(int value)
    {
        // The value is added, not assigned. Image.fillAmount is clamped to 0..1, so power past
        // MaxPowerValue shows a full bar while the counter keeps rising.
        NowPowerValue += value;

        txt_Combo.text = NowPowerValue.ToString();
        pic_Fill.fillAmount = (float)NowPowerValue / (float)MaxPowerValue;
        CheckFillStar();
    }

    private void CheckFillStar()
    {
        // The loop does not break, so the last threshold met wins. With thresholds 0.3, 0.6, 1.0
        // and a fill of 0.7, the state becomes 1 and then 2. Within this class, only ExpendPower
        // lowers the state again.
        for (int i = 0; i < TargetFillAmount.Length; i++)
        {
            if (pic_Fill.fillAmount >= TargetFillAmount[i])
            {
                ChainMgr.Instance.NowPowerStarState = (ePowerStarState)(i + 1);
            }
        }

        if (ChainMgr.Instance.NowPowerStarState == ePowerStarState.NONE)
        {
            btn_KO.GetComponent<Button>().interactable = false;
        }
        else
        {
            btn_KO.GetComponent<Button>().interactable = true;
        }
        SetLightStar();
    }
    #endregion

    #region PowerGauge Task
    /// <summary>
    /// Click Execute Button
    /// </summary>
    /// <param name="btn"></param>
    private void ClickKO(GameObject btn)
    {
        //-- only execute in combat
        if (PrototypeCoreMechanicMgr.Instance.IsInCombat == false)
            return;

        //-- check star state
        if (ChainMgr.Instance.NowPowerStarState == ePowerStarState.NONE)
            return;

        // End of Kill Slomo
        PrototypeCoreMechanicMgr.Instance.DisableSlowMotion();
        BlackCornerEffect.Hide();

        // The player is switched to the execute action before the targets are chosen.
        PlayerCtrl.Instance._currentActionType = ePlayerActionType.EXECUTE;

        //-- set list
        LstEnemyToExcu.Clear();

        //-- Must check the enemy is place in Gateway A
        //-- existnce and alive.
        if (PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA != null &&
            PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA.IsDead == false)
        {
            // A live enemy in gateway A always takes the first slot, so it becomes the enemy the
            // player faces.
            LstEnemyToExcu.Add(PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA);
            PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA.ChangeState(eEnemyState.BE_EXECU);
        }

        // Fills the remaining slots from _enemies in array order, skipping nulls and the gateway-A
        // enemy, until the count equals the star number. For example, two stars with A alive gives
        // A plus the first other enemy.
        for (int i = 0; i < PrototypeCoreMechanicMgr.Instance._enemies.Length; i++)
        {
            if (PrototypeCoreMechanicMgr.Instance._enemies[i] != null)
            {
                if (PrototypeCoreMechanicMgr.Instance._enemies[i] != PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA)
                {
                    if (PrototypeCoreMechanicMgr.Instance._enemies[i] == PrototypeCoreMechanicMgr.Instance.CurrentAttackEnemy)
                    {
                        // The enemy currently attacking is sent back to idle whether or not it
                        // gets picked for execution.
                        PrototypeCoreMechanicMgr.Instance._enemies[i].AM.SetTrigger("ToIdle");
                    }

                    if (LstEnemyToExcu.Count < (int)ChainMgr.Instance.NowPowerStarState)
                    {
                        LstEnemyToExcu.Add(PrototypeCoreMechanicMgr.Instance._enemies[i]);
                        PrototypeCoreMechanicMgr.Instance._enemies[i].ChangeState(eEnemyState.BE_EXECU);
                    }
                }

            }
        }

        // Seeds are the chain count plus a bonus per executed enemy. For example, a chain of 12
        // with a bonus of 2 and 3 enemies gives 18.
        ChainMgr.Instance.ComboToSeed = ChainMgr.Instance.NowChainCount + (ParameterEditor_Ver2.Instance.AddChainByExecution * LstEnemyToExcu.Count);

        TargetExuNum = LstEnemyToExcu.Count;
        // Starts at 1 because the first execution begins with this click.
        NowExuNum = 1;

        // When the first target is not the gateway-A enemy, the player's parent locator is
        // reparented under that enemy's "Execu_locator" child. Both transforms are then zeroed so
        // the player stands exactly at the execution point.
        if (LstEnemyToExcu[0] != PrototypeCoreMechanicMgr.Instance.CurrentEnemyInA)
        {
            GameObject _playerCtrlLocator = PlayerCtrl.Instance.transform.parent.gameObject;
            _playerCtrlLocator.transform.parent = Instance.LstEnemyToExcu[0]._originTransform.transform.Find("Execu_locator").transform;
            _playerCtrlLocator.transform.localPosition = Vector3.zero;
            _playerCtrlLocator.transform.localRotation = Quaternion.identity;
            PlayerCtrl.Instance.transform.localPosition = Vector3.zero;
            PlayerCtrl.Instance.transform.localRotation = Quaternion.identity;
        }

        if (LstEnemyToExcu.Count == 1)
        {
            //hide 
            Camera.main.cullingMask = 0;
            // With a single target, the main camera renders nothing (culling mask 0) and the
            // execution camera under the player becomes visible.
            PlayerCtrl.Instance.gameObject.transform.Find("Camera_locator/ExecutionCamera").GetComponent<Camera>().enabled = true;
        }

        PlayerCtrl.Instance.FaceTarget(LstEnemyToExcu[0].gameObject);

        PlayerCtrl.Instance.AM.SetTrigger("ToExecu1");

        // Power is drained right away, while the execution animation is still starting.
        ExpendPower();
    }

    public void ExpendPower()
    {
        // Resets the value, the shared star state, the lit stars and the KO button. The fill then
        // animates down from its current amount.
        NowPowerValue = 0;
        ChainMgr.Instance.NowPowerStarState = ePowerStarState.NONE;
        SetLightStar();
        btn_KO.GetComponent<Button>().interactable = false;

        StartCoroutine(FillAmountReset(pic_Fill.fillAmount));
    }

    public void AddExecutionChaining()
    {
        // Started by name, so StopCoroutine("AddChain") can stop it.
        StartCoroutine("AddChain");
    }

    private IEnumerator AddChain()
    {
        // Adds one chain every 0.2 s, AddChainByExecution times in all.
        for (int i = 0; i < ParameterEditor_Ver2.Instance.AddChainByExecution; i++)
        {
            ChainMgr.Instance.AddChain();
            yield return new WaitForSeconds(0.2f);
        }
    }

    private IEnumerator FillAmountReset(float OriFillAmount)
    {
        float t = 0;
        while (t < 1f)
        {
            // t rises by 0.1 per frame, so the fill eases to 0 over about ten frames. After the
            // loop the fill is set to exactly 0.
            float NowFillAmount = Mathf.Lerp(OriFillAmount, 0, t);
            pic_Fill.fillAmount = NowFillAmount;

            t += 0.1f;
            yield return new WaitForSeconds(0);
        }
        pic_Fill.fillAmount = 0;
    }
    #endregion

    public void SetLightStar()
    {
        // The first loop hides every star; the second lights those whose index is below the state.
        // For example, state 2 lights stars 0 and 1.
        for (int i = 0; i < pic_LightStar.Length; i++)
        {
            pic_LightStar[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < pic_LightStar.Length; i++)
        {
            if (i < (int)ChainMgr.Instance.NowPowerStarState)
            {
                pic_LightStar[i].gameObject.SetActive(true);
            }
            else
            {
                pic_LightStar[i].gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
