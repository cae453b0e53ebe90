/*
 * MonoBehaviour that owns one BaseStrategy at a time, passing Update and OnGUI to it and switching
 * strategies when the serialized id changes. SetStrategyByEnum checks the id against the
 * subclass's allowed list, finds a matching prototype in StrategyDefine.StrategyInstances and
 * builds a fresh instance of that type. SetStrategy runs OnExit on the old strategy and OnEnter on
 * the new one, then syncs both id fields to the new strategy's own id. Awake installs a
 * DummyStrategy so the forwarding calls have a target before Start.
 */
using System;
using UnityEngine;

#region base

public class BaseStrategySelector : MonoBehaviour {

    [SerializeField]
    private eStrategy _currentStrategyId;
    /// <summary>
    /// Holds the last id acted on; Update compares it with the serialized id to spot inspector
    /// edits.
    /// </summary>
    private eStrategy _prevStrategyId;

    protected BaseStrategy _currentStrategy;

    protected virtual eStrategy[] enableStrategy {
        get {
            // This is a one-element array holding default(eStrategy), which is DUMMY, the first
            // member. Subclasses override it to list the strategies they allow.
            return new eStrategy[1];
        }
    }

    protected virtual void Awake() {
        _currentStrategy = new DummyStrategy();
    }

    protected virtual void Start() {
        _prevStrategyId = _currentStrategyId;
        SetStrategyByEnum(_currentStrategyId);
    }

    /// <summary>
    /// Switching to DUMMY runs the current strategy's OnExit, but only if DUMMY is in
    /// enableStrategy.
    /// </summary>
    protected virtual void OnDestroy() {
        _prevStrategyId = eStrategy.DUMMY;
        SetStrategyByEnum(eStrategy.DUMMY);
    }

    protected virtual void Update() {
        _currentStrategy.Update();

        // Forwarding runs before the switch, so the new strategy gets its first Update on the next
        // frame.
        if (_prevStrategyId == _currentStrategyId) { return; }
        _prevStrategyId = _currentStrategyId;
        SetStrategyByEnum(_currentStrategyId);
    }

    protected virtual void OnGUI() {
        _currentStrategy.OnGUI();
    }

    protected void SetStrategy(BaseStrategy strategy) {
        if (strategy == null) { return; }

        if (_currentStrategy != null) {
            _currentStrategy.OnExit();
        }

        _currentStrategy = strategy;
        _currentStrategy.OnEnter();

        // Both ids take the strategy's reported id. If that differs from the requested id, the
        // serialized field is overwritten and Update does not retry.
        _prevStrategyId = _currentStrategyId = _currentStrategy.StrategyEnumId;
    }

    protected void SetStrategyByEnum(eStrategy enumId) {
        System.Collections.Generic.IList<eStrategy> enableList = enableStrategy;
        // An IList view of the array gives IndexOf; a result of -1 means the id is not allowed,
        // and nothing changes.
        var index = enableList.IndexOf(enumId);
        if (index == -1) {
            Debug.LogError("System.Enum.GetName(eStrategy, enumId) is NotConvertedAttribute in the enableStrategy array.");
            return;
        }

        foreach (var instance in StrategyDefine.StrategyInstances) {
            if (instance.StrategyEnumId != enumId) { continue; }
            var type = instance.GetType();
            // A new instance is built each time, so the registered prototype itself is never
            // entered.
            var strategy = Activator.CreateInstance(type) as BaseStrategy;
            SetStrategy(strategy);
            return;
        }
        // 如果這邊有跑這就代表你的StrategyDefine沒有設定到相關策略。

        SetStrategy(new DummyStrategy());
        Debug.LogError("Can't find the mapping strategy in StrategyInstances");
    }

    public BaseStrategy GetCurrentStrategy()
    {
        return _currentStrategy;
    }
}

public class BaseStrategy {
    internal virtual void OnEnter() { }
    internal virtual void OnExit() { }

    public virtual void Update() { }
    public virtual void OnGUI() { }
    public virtual void Pause() { }
    public virtual void Resume() { }

    /// <summary>
    /// Subclasses override this to report their id, which SetStrategyByEnum matches against the
    /// requested id.
    /// </summary>
    public virtual eStrategy StrategyEnumId {
        get { return eStrategy.DUMMY; }
    }
}

#endregion

#region custom strategy

public class DummyStrategy : BaseStrategy {
    internal override void OnEnter() {}
    internal override void OnExit() {}
    public override void Update() {}
    public override eStrategy StrategyEnumId {
        get { return eStrategy.DUMMY; }
    }
}
#endregion
