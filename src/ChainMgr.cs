/*
 * Tracks the current combo chain as a scene singleton. AddChain increments the count, then looks
 * up the message and multiplier tiers in ParameterEditor_Ver2. ResetChain clears the count and
 * multiplier, but only while PrototypeCoreMechanicMgr reports combat. Start copies the threshold
 * values from the parameter editor when its CtrlThreshold flag is set, so that editor's Instance
 * must already exist by then.
 */
using UnityEngine;

public class ChainMgr : MonoBehaviour
{
    public static ChainMgr Instance;
    public int NowChainCount;
    public int ComboToSeed;
    public float ChainThreshold = 2.0f;
    public float ChainThreshold_Heavy = 2.0f;
    public float PerfectThreshold = 0.8f;
    public float NowChainMultiplier = 1.0f;
    public bool IsPromoteToChain = false;
    public bool IsInCahinThreshold = false;
    public bool IsInPerfectThreshold = false;

    public ePowerStarState NowPowerStarState;

    public string NowChainMessage = string.Empty;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        if(ParameterEditor_Ver2.Instance.CtrlThreshold)
        {
            ChainThreshold = ParameterEditor_Ver2.Instance.ChainThreshold_Light;
            ChainThreshold_Heavy = ParameterEditor_Ver2.Instance.ChainThreshold_Heavy;
            PerfectThreshold = ParameterEditor_Ver2.Instance.PerfectThreshold;
        }
    }

    public void AddChain()
    {
        NowChainCount++;
        // The message is chosen before the multiplier; both read the freshly incremented count.
        CheckChainMessage();
        CheckNowChainMultiplier();
    }

    public void ResetChain()
    {
        // Outside combat the chain is kept, so a reset request between fights leaves the count and
        // multiplier as they were.
        if(!PrototypeCoreMechanicMgr.Instance.IsInCombat)
        {
            return;
        }
        NowChainCount = 0;
        NowChainMultiplier = 1.0f;
    }

    private void CheckNowChainMultiplier()
    {
        if(ParameterEditor_Ver2.Instance.CtrlChainMultipliers)
        {
            // The loop keeps the multiplier of the last tier reached and stops at the first tier
            // above the count, which relies on tiers sorted by ascending ChainCount. With tiers at
            // 5 and 10, a count of 7 takes the 5-tier multiplier. Below 5 nothing is assigned, so
            // the previous multiplier remains.
            for(int i=0; i<ParameterEditor_Ver2.Instance.ChainMultiplier.Length; i++)
            {
                if(NowChainCount < ParameterEditor_Ver2.Instance.ChainMultiplier[i].ChainCount)
                {
                    break;
                }

                NowChainMultiplier = ParameterEditor_Ver2.Instance.ChainMultiplier[i].Multiplier;
            }
        }
        else
        {
            NowChainMultiplier = 1.0f;
        }
    }

    private void CheckChainMessage()
    {
        NowChainMessage = string.Empty;
        Color m_Color = Color.white;

        // Same tier walk as the multiplier: the message of the highest tier reached wins, and
        // below the first tier the message stays empty.
        for (int i = 0; i < ParameterEditor_Ver2.Instance.ChainMessage.Length; i++)
        {
            if (NowChainCount < ParameterEditor_Ver2.Instance.ChainMessage[i].ChainCount)
            {
                break;
            }

            NowChainMessage = ParameterEditor_Ver2.Instance.ChainMessage[i].Message;
            m_Color = ParameterEditor_Ver2.Instance.ChainMessage[i].MsgColor;
        }
    }
}
