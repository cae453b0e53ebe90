/*
 * Runs a set of child interaction widgets as one pattern and reports a single success or failure
 * upward. Children run either one after another or all at once. StartNextWidget schedules each
 * child start through Timer after that entry's offset and routes the child's events into the
 * Child* handlers. Those handlers update counters that DoResultCheck reads to settle the pattern's
 * result. Initial resets the counters and index and must run before StartRunning. The
 * CreateAttackSet_ and SetAttackType_ methods assign attack codes to matching children and return
 * those codes in entry order.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Ellerel;
using Ellerel.Parameter.CustomStructure;
using Ellerel.UI.CustomStructure;
using UnityEngine;

public class UIIAWidgetPattern : BaseIAWidget
{
    /// <summary>
    /// When false, children start one at a time, each after the previous one succeeds. When true,
    /// all children are scheduled in one pass and the pattern waits for every result.
    /// </summary>
    [SerializeField]
    private bool _useSimultaneousPattern;
    /// <summary>
    /// When set, the pattern's GameObject is deactivated as soon as DoResultCheck settles a result.
    /// The sequential fail path calls DoFailProcess directly and does not pass through here.
    /// </summary>
    [SerializeField]
    private bool _deactivateAfterComplete;
    /// <summary>
    /// Entry order is the start order in sequential mode and the order the attack-set methods walk.
    /// </summary>
    [SerializeField]
    private CustomBaseIAWidgetData[] _sequenceWidgets;

    private Tween _zoomTween;
    /// <summary>
    /// Set only in simultaneous mode, to the entry count. In sequential mode it stays 0 and
    /// DoResultCheck compares _curIndex with the array length instead.
    /// </summary>
    private int _totalWidgets;
    private int _successWidgets;
    private int _failWidgets;
    /// <summary>
    /// Index of the next entry to start. It advances when a start is scheduled, not when the
    /// delayed start fires.
    /// </summary>
    private int _curIndex;
    [Tooltip("Reward to resource bar, if player success pass the pattern, maybe this way is for temp.")]
    [SerializeField]
    private int _rewardResource = 4;

    /// <summary>
    /// Editor context-menu helper. After the one-second delay given to SetDelayCall, it resets and
    /// starts the pattern.
    /// </summary>
    [ContextMenu("========= DebugRun after 1 second =========")]
    private void DebugRun()
    {
        this.SetDelayCall(1f, new Action(() =>
        {
            this.Initial();
            this.StartRunning();
        }), 0, false);
    }

    /// <summary>
    /// Resets the counters and index so the pattern can be rerun. Deactivates every child so none
    /// is visible before its scheduled start activates it.
    /// </summary>
    public override void Initial()
    {
        this._curIndex = 0;
        this._totalWidgets = 0;
        this._failWidgets = 0;
        this._successWidgets = 0;
        this._zoomTween = EllerelExtensions.CreateDummyTween();
        for (int i = 0, iMax = this._sequenceWidgets.Length; i < iMax; i++)
        {
            this._sequenceWidgets[i].IAWidget.Deactivate();
        }
    }

    protected override void OnDestroy()
    {
        // Destroys each child's widget component, not its GameObject.
        for (int i = 0, iMax = this._sequenceWidgets.Length; i < iMax; i++)
        {
            Destroy(this._sequenceWidgets[i].IAWidget);
        }
    }

    public override void StartRunning()
    {
        this.StartRunningChildWidgetProcess();
    }

    /// <summary>
    /// In sequential mode only the first child starts here; the rest follow from
    /// ChildSuccessProcess. In simultaneous mode the loop runs until _curIndex reaches the count,
    /// so with 3 entries StartNextWidget runs three times. Afterwards OnStartRunningEvents fires
    /// with the pattern itself as argument.
    /// </summary>
    private void StartRunningChildWidgetProcess()
    {
        if (!this._useSimultaneousPattern)
        {
            this.StartNextWidget();
        }
        else
        {
            this._totalWidgets = this._sequenceWidgets.Length;
            while (this._curIndex < this._totalWidgets)
            {
                this.StartNextWidget();
            }
        }

        if (this.OnStartRunningEvents != null)
        {
            this.OnStartRunningEvents(this);
        }
    }

    private void StartNextWidget()
    {
        // The result is checked first. In sequential mode, a call made after the last entry
        // succeeded therefore ends the pattern with success instead of indexing past the array.
        if (this.DoResultCheck())
        {
            return;
        }

        // The entry is captured by the closure, so each delayed callback acts on its own widget
        // even after _curIndex moves on. The entry is also the Timer key that DoFailProcess
        // unregisters.
        var data = this._sequenceWidgets[this._curIndex];
        Timer.Register(data, data.CustomSequenceOffset, () =>
        {
            var widget = data.IAWidget;
            widget.OnStartRunningEvents += this.ChildStartRunningHandler;
            widget.OnProgressSuccessfulEvents += this.ChildProgressSuccessProgress;
            // These handlers are lambdas so they can pass the child along. No reference to them is
            // kept, which is why the Child* handlers later remove them by assigning null.
            widget.OnSuccessfulEvents += () => { this.ChildSuccessProcess(widget); };
            widget.OnFailEvents += () => { this.ChildFailProcess(widget); };
            // The child is reset and made visible before it starts running.
            widget.Initial();
            widget.Activate();
            widget.StartRunning();
        });

        this._curIndex++;
    }

    /// <summary>
    /// Returns true once a final result has been raised. Sequential: succeeds when _curIndex has
    /// passed the last entry, meaning every child has succeeded. Simultaneous: any recorded failure
    /// fails the pattern at once; otherwise it succeeds when successes plus failures reach
    /// _totalWidgets (for example 3 of 3 succeeded). A false result means the pattern keeps
    /// running.
    /// </summary>
    private bool DoResultCheck()
    {
        if (!this._useSimultaneousPattern)
        {
            if (this._curIndex >= this._sequenceWidgets.Length)
            {
                this.DoSuccessProcess();
                if (this._deactivateAfterComplete)
                {
                    this.gameObject.SetActive(false);
                }

                return true;
            }
        }
        else
        {
            if (this._failWidgets > 0)
            {
                this.DoFailProcess();
                if (this._deactivateAfterComplete)
                {
                    this.gameObject.SetActive(false);
                }

                return true;
            }
            else if (this._successWidgets + this._failWidgets >= this._totalWidgets)
            {
                if (this._failWidgets == 0)
                {
                    this.DoSuccessProcess();
                    if (this._deactivateAfterComplete)
                    {
                        this.gameObject.SetActive(false);
                    }
                }

                return true;
            }
        }


        return false;
    }

    #region Child Widget Event Process

    /// <summary>
    /// Re-raises a child's start with the child as argument, so listeners receive the individual
    /// widget rather than the pattern.
    /// </summary>
    private void ChildStartRunningHandler(BaseIAWidget widget)
    {
        if (this.OnStartRunningEvents != null)
        {
            this.OnStartRunningEvents(widget);
        }
    }

    private void ChildProgressSuccessProgress(BaseIAWidget widget)
    {
        // Each child progress step adds the TIA_COUNTER execution point to the resource count and
        // refreshes the bar, then forwards the event.
        ChainMgrPhase4.Instance.AddResourceCount(ChainMgrPhase4.Instance.GetExecutionPoint(eExecutionPointType.TIA_COUNTER));
        UIKOResource.Instance.UpdateResourceBar();

        if (this.OnProgressSuccessfulEvents != null)
        {
            this.OnProgressSuccessfulEvents(widget);
        }
    }

    private void ChildSuccessProcess(BaseIAWidget widget)
    {
        // After counting the success, sequential mode starts the next entry, which finishes the
        // pattern after the last one. Simultaneous mode re-checks the totals instead.
        this._successWidgets++;

        // Remove from event
        widget.OnStartRunningEvents = null;
        // Assigning null is needed because the lambda handlers cannot be removed with -=. It also
        // drops any other subscriber on these events.
        widget.OnProgressSuccessfulEvents = null;
        widget.OnSuccessfulEvents = null;
        widget.OnFailEvents = null;

        if (!this._useSimultaneousPattern)
        {
            this.StartNextWidget();
        }
        else
        {
            this.DoResultCheck();
            this.DoNextAnimStraightLineProcess(widget); // Animation handling
        }
    }

    /// <summary>
    /// Detaches every handler, as in ChildSuccessProcess.
    /// </summary>
    private void ChildFailProcess(BaseIAWidget widget)
    {
        // In simultaneous mode, this count alone makes the following DoResultCheck fail the whole
        // pattern, even while other children are still running.
        this._failWidgets++;

        // Remove from event
        widget.OnStartRunningEvents = null;
        widget.OnProgressSuccessfulEvents = null;
        widget.OnSuccessfulEvents = null;
        widget.OnFailEvents = null;

        if (!this._useSimultaneousPattern)
        {
            // The whole pattern fails on the first failed child.
            this.DoFailProcess();
        }
        else
        {
            this.DoResultCheck();
            this.DoNextAnimStraightLineProcess(widget); // Animation handling
        }
    }

    #endregion

    #region Result Callback

    public override void DoSuccessProcess()
    {
        base.DoSuccessProcess();
        if (this.OnSuccessfulEvents != null)
        {
            this.OnSuccessfulEvents();
        }
    }

    /// <summary>
    /// With DEBUG_AUTO_COMPLETE set, a failure is reported as success instead.
    /// </summary>
    public override void DoFailProcess()
    {
        if (BaseIAWidget.DEBUG_AUTO_COMPLETE)
        {
            this.DoSuccessProcess();
            return;
        }

        base.DoFailProcess();

        // avoid some widgets still active (fail pattern already return to result event)
        for (int i = 0, iMax = this._sequenceWidgets.Length; i < iMax; i++)
        {
            // Unregistering by entry cancels delayed starts that have not fired yet, so no child
            // starts after the pattern has failed.
            Timer.Unregister(this._sequenceWidgets[i]);
            var child = this._sequenceWidgets[i].IAWidget;
            child.OnStartRunningEvents = null;
            child.OnProgressSuccessfulEvents = null;
            child.OnSuccessfulEvents = null;
            child.OnFailEvents = null;
        }

        if (this.OnFailEvents != null)
        {
            this.OnFailEvents();
        }
    }

    #endregion

    #region External method

    /// <summary>
    /// Adds 2 to every entry's offset, cumulatively on each call. Only starts scheduled after the
    /// call see the new values, because StartNextWidget reads the offset when it registers the
    /// timer.
    /// </summary>
    public void DoScaredTIAProcess()
    {
        for (int i = 0, iMax = this._sequenceWidgets.Length; i < iMax; i++)
        {
            this._sequenceWidgets[i].CustomSequenceOffset += 2;
        }
    }

    /// <summary>
    /// Sets both durations of every frantic-tap child to float.MaxValue. Other widget types are
    /// skipped.
    /// </summary>
    public void Boss03Ph03_DoInfinityFranticButtonProcess()
    {
        for (int i = 0, iMax = this._sequenceWidgets.Length; i < iMax; i++)
        {
            ProxyFranticTapButton frantic = this._sequenceWidgets[i].IAWidget as ProxyFranticTapButton;
            if (frantic == null)
            {
                continue;
            }

            frantic.FailDuration = float.MaxValue;
            frantic.PreFailDuration = float.MaxValue;
        }
    }

    /// <summary>
    /// Sets WontFailButReduceHp on every frantic-tap child and leaves other children unchanged.
    /// </summary>
    public void Boss03Ph03_DoWontFailButtonProcess()
    {
        for (int i = 0, iMax = this._sequenceWidgets.Length; i < iMax; i++)
        {
            ProxyFranticTapButton frantic = this._sequenceWidgets[i].IAWidget as ProxyFranticTapButton;
            if (frantic == null)
            {
                continue;
            }

            frantic.WontFailButReduceHp = true;
        }
    }

    /// <summary>
    /// Emits one code per swipe child in entry order: horizontal 0, down 1, left 2, up 3. Any other
    /// swipe type keeps the default 0. Non-swipe children add nothing, so the list can be shorter
    /// than the array.
    /// </summary>
    public List<int> CreateAttackSet_SwipeWidgetOrders()
    {
        List<int> result = new List<int>();

        for (int i = 0, iMax = this._sequenceWidgets.Length; i < iMax; i++)
        {
            ProxyPreciseSwipeArea swipe = this._sequenceWidgets[i].IAWidget as ProxyPreciseSwipeArea;
            if (swipe == null)
            {
                continue;
            }

            int order = 0;
            order = (swipe.SwipeType == ePreciseSwipeType.SWIPE_HORIZONTAL) ? 0 : order;
            order = (swipe.SwipeType == ePreciseSwipeType.SWIPE_DOWN) ? 1 : order;
            order = (swipe.SwipeType == ePreciseSwipeType.SWIPE_LEFT) ? 2 : order;
            order = (swipe.SwipeType == ePreciseSwipeType.SWIPE_UP) ? 3 : order;
            result.Add(order);
        }

        return result;
    }

    /// <summary>
    /// Every entry except the last adds i+1 to the list, even when it is not a rhythm button; a
    /// rhythm button's AttackType is clamped to 1 or 2. With four entries the list is [1, 2, 3,
    /// 999] and the types are 1, 2, 2, 999. The last entry gets 999 only when there are at least
    /// two entries. With zero or one entry the list is empty.
    /// </summary>
    public List<int> CreateAttackSet_RhythmButtonCounts()
    {
        List<int> result = new List<int>();

        for (int i = 0, iMax = this._sequenceWidgets.Length - 1; i < iMax; i++)
        {
            result.Add(i + 1);
            ProxyRhythmButton rhythm = this._sequenceWidgets[i].IAWidget as ProxyRhythmButton;
            if (rhythm == null)
            {
                continue;
            }

            rhythm.AttackType = Mathf.Clamp(i + 1, 1, 2);
        }

        if (this._sequenceWidgets.Length > 1)
        {
            result.Add(999);
            ProxyRhythmButton disguiseRhythm = this._sequenceWidgets[this._sequenceWidgets.Length - 1].IAWidget as ProxyRhythmButton;
            if (disguiseRhythm != null)
            {
                disguiseRhythm.AttackType = 999;
            }
        }

        return result;
    }

    /// <summary>
    /// Same scheme as CreateAttackSet_RhythmButtonCounts, applied to MimicRhythmButton children.
    /// </summary>
    public List<int> CreateAttackSet_RailRoadDummyRhythmButtonCounts()
    {
        List<int> result = new List<int>();

        for (int i = 0, iMax = this._sequenceWidgets.Length - 1; i < iMax; i++)
        {
            result.Add(i + 1);
            MimicRhythmButton rhythm = this._sequenceWidgets[i].IAWidget as MimicRhythmButton;
            if (rhythm == null)
            {
                continue;
            }

            rhythm.AttackType = Mathf.Clamp(i + 1, 1, 2);
        }

        if (this._sequenceWidgets.Length > 1)
        {
            result.Add(999);
            MimicRhythmButton disguiseRhythm = this._sequenceWidgets[this._sequenceWidgets.Length - 1].IAWidget as MimicRhythmButton;
            if (disguiseRhythm != null)
            {
                disguiseRhythm.AttackType = 999;
            }
        }

        return result;
    }

    /// <summary>
    /// Gathers railroad buttons in order, looking one level into nested patterns. It then
    /// alternates attack types 1 and 2 over all but the last button and gives the last one 999.
    /// Four buttons give [1, 2, 1, 999]. One button or none gives an empty list and sets no type.
    /// </summary>
    public List<int> CreateAttackSet_RailRoadRhythmButtonCounts()
    {
        List<int> result = new List<int>();

        IList<ProxyRailRoadButton> proxies = new List<ProxyRailRoadButton>();
        int count = this._sequenceWidgets.Length;
        for (int i = 0; i < count; i++)
        {
            ProxyRailRoadButton proxy = null;
            UIIAWidgetPattern pattern = this._sequenceWidgets[i].IAWidget as UIIAWidgetPattern;
            if (pattern != null)
            {
                for (int j = 0, jMax = pattern._sequenceWidgets.Length; j < jMax; j++)
                {
                    proxy = pattern._sequenceWidgets[j].IAWidget as ProxyRailRoadButton;
                    if (proxy == null)
                    {
                        continue;
                    }

                    proxies.Add(proxy);
                }
            }
            else
            {
                proxy = this._sequenceWidgets[i].IAWidget as ProxyRailRoadButton;
                if (proxy == null)
                {
                    continue;
                }

                proxies.Add(proxy);
            }
        }

        int[] atks = { 1, 2 };
        // With one button this is 0 and with none it is -1, so the loop does not run in either
        // case.
        count = proxies.Count - 1;
        for (int i = 0; i < count; i++)
        {
            int ai = i % atks.Length;
            result.Add(atks[ai]);
            proxies[i].AttackType = atks[ai];
        }

        if (proxies.Count > 1)
        {
            result.Add(999);
            ProxyRailRoadButton disguise = proxies[proxies.Count - 1];
            if (disguise != null)
            {
                disguise.AttackType = 999;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns a new empty list and reads no instance state.
    /// </summary>
    public static List<int> CreateAttackSet_ThirdBossPhase03_InitialTIA()
    {
        List<int> result = new List<int>();

        return result;
    }

    /// <summary>
    /// Adds 201 once per frantic-tap child, so the list length equals their count.
    /// </summary>
    public List<int> CreateAttackSet_ThirdBossPhase03_FranticTIA()
    {
        List<int> result = new List<int>();

        for (int i = 0, iMax = this._sequenceWidgets.Length; i < iMax; i++)
        {
            ProxyFranticTapButton frantic = this._sequenceWidgets[i].IAWidget as ProxyFranticTapButton;
            if (frantic == null)
            {
                continue;
            }

            result.Add(201);
        }

        return result;
    }

    /// <summary>
    /// Works like CreateAttackSet_SwipeWidgetOrders but uses codes 101 to 104 for horizontal, down,
    /// left and up. Other swipe types add 0.
    /// </summary>
    public List<int> CreateAttackSet_ThirdBossPhase03_SwipeTIA()
    {
        List<int> result = new List<int>();

        for (int i = 0, iMax = this._sequenceWidgets.Length; i < iMax; i++)
        {
            ProxyPreciseSwipeArea swipe = this._sequenceWidgets[i].IAWidget as ProxyPreciseSwipeArea;
            if (swipe == null)
            {
                continue;
            }

            int order = 0;
            order = (swipe.SwipeType == ePreciseSwipeType.SWIPE_HORIZONTAL) ? 101 : order;
            order = (swipe.SwipeType == ePreciseSwipeType.SWIPE_DOWN) ? 102 : order;
            order = (swipe.SwipeType == ePreciseSwipeType.SWIPE_LEFT) ? 103 : order;
            order = (swipe.SwipeType == ePreciseSwipeType.SWIPE_UP) ? 104 : order;
            result.Add(order);
        }

        return result;
    }

    /// <summary>
    /// Looks at rhythm buttons among every entry except the last. It hands out 301, 302 and 303 in
    /// the order Shuffle leaves them, cycling every three: with that order a, b, c, five buttons
    /// get a, b, c, a, b. orders mirrors the assignments, and the return value is false when no
    /// rhythm button was found.
    /// </summary>
    public bool SetAttackType_ThirdBossPhase03_TimedTapTIA(out IList<int> orders)
    {
        orders = new List<int>();

        IList<ProxyRhythmButton> proxies = new List<ProxyRhythmButton>();
        int count = this._sequenceWidgets.Length - 1;
        for (int i = 0; i < count; i++)
        {
            ProxyRhythmButton rhythm = this._sequenceWidgets[i].IAWidget as ProxyRhythmButton;
            if (rhythm == null)
            {
                continue;
            }

            proxies.Add(rhythm);
        }

        int[] atks = { 301, 302, 303 };
        atks.Shuffle<int>();

        int ai = 0;
        count = proxies.Count;
        for (int i = 0; i < count; i++)
        {
            int atk = atks[ai];
            orders.Add(atk);
            proxies[i].AttackType = atk;

            // Wraps back to the first code after the third.
            ai = ai + 1 < atks.Length ? ai + 1 : 0;
        }

        if (orders.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Railroad version of SetAttackType_ThirdBossPhase03_TimedTapTIA. It gathers buttons the same
    /// way as CreateAttackSet_RailRoadRhythmButtonCounts, including the last entry, and cycles the
    /// shuffled 301 to 303 codes over all of them. An empty list means no button was found.
    /// </summary>
    public IList<int> SetAttackType_ThirdBossPhase03_RailRoadTIA()
    {
        IList<int> orders = new List<int>();

        IList<ProxyRailRoadButton> proxies = new List<ProxyRailRoadButton>();
        int count = this._sequenceWidgets.Length;
        for (int i = 0; i < count; i++)
        {
            ProxyRailRoadButton proxy = null;
            UIIAWidgetPattern pattern = this._sequenceWidgets[i].IAWidget as UIIAWidgetPattern;
            if (pattern != null)
            {
                for (int j = 0, jMax = pattern._sequenceWidgets.Length; j < jMax; j++)
                {
                    proxy = pattern._sequenceWidgets[j].IAWidget as ProxyRailRoadButton;
                    if (proxy == null)
                    {
                        continue;
                    }

                    proxies.Add(proxy);
                }
            }
            else
            {
                proxy = this._sequenceWidgets[i].IAWidget as ProxyRailRoadButton;
                if (proxy == null)
                {
                    continue;
                }

                proxies.Add(proxy);
            }
        }

        int[] atks = { 301, 302, 303 };
        atks.Shuffle<int>();

        int ai = 0;
        count = proxies.Count;
        for (int i = 0; i < count; i++)
        {
            int atk = atks[ai];
            orders.Add(atk);
            proxies[i].AttackType = atk;

            ai = ai + 1 < atks.Length ? ai + 1 : 0;
        }

        return orders;
    }

    #endregion

    /// <summary>
    /// Finds the given child's position in the sequence, using 0 when the child is absent, and
    /// returns when that position is the last entry.
    /// </summary>
    private void DoNextAnimStraightLineProcess(BaseIAWidget widget)
    {
        int currentIndex = 0;
        for (int i = 0; i < this._sequenceWidgets.Length; i++)
        {
            if (this._sequenceWidgets[i].IAWidget != widget)
            {
                continue;
            }

            currentIndex = i;
            break;
        }

        if (currentIndex + 1 >= this._sequenceWidgets.Length)
        {
            return;
        }
    }
}
