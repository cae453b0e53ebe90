/*
 * Displays the current combo as an "x" count, pops its text on each new combo, and shakes the
 * group continuously once a combo starts at 1. AddChain updates the view and also raises the combo
 * event. While enabled, this component listens to that event, so each AddChain also runs
 * CheckItemBuff, which applies combo-interval item buffs to the player. ResetChain hides the group
 * and raises the reset event. Start applies the layout shift before recording the resting position
 * the shake returns to.
 */
using Ellerel.Parameter.CustomStructure;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIChaincount : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and never cleared.
    /// </summary>
    public static UIChaincount Instance
    {
        get;
        private set;
    }

    protected virtual void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled counter applies no buffs.
        PrototypePhase4Manager.AddComboEvent += CheckItemBuff;
    }

    protected virtual void OnDisable()
    {
        PrototypePhase4Manager.AddComboEvent -= CheckItemBuff;
    }

    private void Awake()
    {
        UIChaincount.Instance = this;
    }

    private void Start()
    {
        CheckUILayout();
        // Read after CheckUILayout so the shake settles at the shifted position; reading it first
        // would undo the resolution shift on every shake cycle.
        OriPos = grp_ChainCount.GetComponent<RectTransform>().anchoredPosition;
        ResetChain();
    }

    public GameObject GetUIRoot()
    {
        return grp_ChainCount;
    }

    public void AddChain(string count)
    {
        // count must parse as an integer, or Convert.ToInt32 throws FormatException. The parsed
        // value selects shake size, font size and colour; only the main label gets the size and
        // colour.
        ComboCounterParameters comboCounterData = HamsterdamParameter.Instance.UsingParam.GetComboCounterData(Convert.ToInt32(count));
        ShakeAmount = comboCounterData.ShakeAmount;
        lab_ChainCount.text = "x" + count;
        lab_ChainCount.fontSize = (float)comboCounterData.FontSize;
        lab_ChainCount.color = comboCounterData.FontColor;
        lab_Outline.text = "x" + count;
        grp_ChainCount.SetActive(true);
        // Pops the label to 1.5 scale; ScaleBack restores it 0.1 s later.
        lab_ChainCount.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        Invoke("ScaleBack", 0.1f);
        // A string compare, so only the exact text "1" restarts the shake from the resting
        // position; stopping first keeps a single shake loop running.
        if (count == "1")
        {
            grp_ChainCount.GetComponent<RectTransform>().anchoredPosition = OriPos;
            StopCoroutine("ComboShake");
            StartCoroutine("ComboShake");
        }
        if (PrototypePhase4Manager.AddComboEvent != null)
        {
            PrototypePhase4Manager.AddComboEvent(Convert.ToInt32(count));
        }
    }

    private void ScaleBack()
    {
        lab_ChainCount.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void ResetChain()
    {
        lab_ChainCount.text = "x0";
        lab_Outline.text = "x0";
        grp_ChainCount.SetActive(false);
        if (PrototypePhase4Manager.ResetComboEvent != null)
        {
            PrototypePhase4Manager.ResetComboEvent();
        }
    }

    /// <summary>
    /// Steps through ten offsets of ShakeAmount at 0.05 s each, a 0.5 s cycle, then returns to
    /// OriPos and starts itself again, so the shake runs until stopped. With ShakeAmount 2 the
    /// first offsets are (-2, 2) and (2, -2). ShakeAmount is read at each step, so a new combo
    /// changes the size mid-cycle.
    /// </summary>
    private IEnumerator ComboShake()
    {
        var UI_Obj = grp_ChainCount;
        var sec = 0.05f;
        UI_Obj.GetComponent<RectTransform>().anchoredPosition = OriPos + new Vector3(-1 * ShakeAmount, ShakeAmount, 0);
        yield return new WaitForSeconds(sec);
        UI_Obj.GetComponent<RectTransform>().anchoredPosition = OriPos + new Vector3(ShakeAmount, -1 * ShakeAmount, 0);
        yield return new WaitForSeconds(sec);
        UI_Obj.GetComponent<RectTransform>().anchoredPosition = OriPos + new Vector3(0, ShakeAmount, 0);
        yield return new WaitForSeconds(sec);
        UI_Obj.GetComponent<RectTransform>().anchoredPosition = OriPos + new Vector3(-1 * ShakeAmount, -1 * ShakeAmount, 0);
        yield return new WaitForSeconds(sec);
        UI_Obj.GetComponent<RectTransform>().anchoredPosition = OriPos + new Vector3(0, -1 * ShakeAmount, 0);
        yield return new WaitForSeconds(sec);
        UI_Obj.GetComponent<RectTransform>().anchoredPosition = OriPos + new Vector3(ShakeAmount, ShakeAmount, 0);
        yield return new WaitForSeconds(sec);
        UI_Obj.GetComponent<RectTransform>().anchoredPosition = OriPos + new Vector3(-1 * ShakeAmount, ShakeAmount, 0);
        yield return new WaitForSeconds(sec);
        UI_Obj.GetComponent<RectTransform>().anchoredPosition = OriPos + new Vector3(ShakeAmount, -1 * ShakeAmount, 0);
        yield return new WaitForSeconds(sec);
        UI_Obj.GetComponent<RectTransform>().anchoredPosition = OriPos + new Vector3(0, ShakeAmount, 0);
        yield return new WaitForSeconds(sec);
        UI_Obj.GetComponent<RectTransform>().anchoredPosition = OriPos + new Vector3(-1 * ShakeAmount, -1 * ShakeAmount, 0);
        yield return new WaitForSeconds(sec);
        UI_Obj.GetComponent<RectTransform>().anchoredPosition = OriPos;
        StartCoroutine("ComboShake");
        yield break;
    }

    private void CheckUILayout()
    {
        if (!HamsterdamParameter.Instance.UsingParam.EnablePartialUIPositionChange)
        {
            return;
        }
        // 4:3 lowers the group 125 units and 16:10 lowers it 25; other ratios and a disabled flag
        // leave it in place.
        eResolutionType nowResolution = UIResolutionMgr.Instance.NowResolution;
        if (nowResolution != eResolutionType.eRESOLUTION_4X3)
        {
            if (nowResolution == eResolutionType.eRESOLUTION_16X10)
            {
                var rect = this.grp_ChainCount.gameObject.transform as RectTransform;
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y - 25f);
            }
        }
        else
        {
            var rect = this.grp_ChainCount.gameObject.transform as RectTransform;
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y - 125f);
        }
    }

    /// <summary>
    /// The three buffs are checked independently; each fires when the combo is a multiple of its
    /// own count.
    /// </summary>
    private void CheckItemBuff(int combo)
    {
        float recoverHP = PlayerCtrlPhase4.Instance.ComboRegenHPBuff;
        if (recoverHP > 0f && combo % PlayerCtrlPhase4.Instance.ComboRegenHPBuff_Count == 0)
        {
            var hpctrl = PlayerCtrlPhase4.Instance.PimmHPCtrl;
            // Heal absorb scales healing by a percentage: 10 HP at strength 30 gives 3 HP. A
            // strength of 0 heals nothing and skips the particle below.
            if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.HEAL_ABSORB))
            {
                recoverHP = recoverHP * PlayerCtrlPhase4.Instance.HealAbsorbStrength / 100f;
            }
            hpctrl.IncreaseHP(recoverHP);
            UILifeMeter.Instance.SetPimmHP(hpctrl.NowHP);
            if (recoverHP > 0f)
            {
                HamsterdamEffects.Get().EnableEffect("HPRecover_Particle", PlayerCtrlPhase4.Instance.transform.position);
                // The recovery particle is turned off one second after it appears.
                HamsterdamExtensions.SetDelayCall(this, 1f, new Action(() =>
                {
                    HamsterdamEffects.Get().DisableEffect("HPRecover_Particle");
                }), 0, false);
            }
        }
        if (PlayerCtrlPhase4.Instance.ComboGetKOPointsBuff > 0 && combo % PlayerCtrlPhase4.Instance.ComboGetKOPointsBuff_Count == 0)
        {
            ChainMgrPhase4.Instance.AddResourceCount(PlayerCtrlPhase4.Instance.ComboGetKOPointsBuff);
            UIKOResource.Instance.UpdateResourceBar();
        }
        // The damage-over-time buff needs a current target; with none, it is skipped for this
        // combo.
        if (PlayerCtrlPhase4.Instance.ComboDealsDoTBuff > 0f && combo % PlayerCtrlPhase4.Instance.CombDealsDoTBuff_Count == 0 && PrototypePhase4Manager.Instance.CurrentTargetEnemy != null)
        {
            PrototypePhase4Manager.Instance.CurrentTargetEnemy.GetDotItemEffect();
        }
    }

    private void Update()
    {
    }

    [SerializeField]
    private GameObject grp_ChainCount;

    [SerializeField]
    private TextMeshProUGUI lab_ChainCount;

    [SerializeField]
    private TextMeshProUGUI lab_Outline;

    /// <summary>
    /// Resting anchored position recorded in Start; ComboShake offsets from it and AddChain resets
    /// to it.
    /// </summary>
    private Vector3 OriPos;

    /// <summary>
    /// Used until the first AddChain replaces it from the combo data.
    /// </summary>
    private float ShakeAmount = 2f;
}
