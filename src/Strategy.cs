using System;
using UnityEngine;

#region base

/// <summary>
/// Unity stores serialized enum fields by value. Inserting or reordering members changes what
/// existing Inspector settings select.
/// </summary>
public enum eStrategy {
    CUTSCENE,               // 過場 (PROLOGUE, POWER_UP, WIN, LOSE...etc)
    TEST_CUTSCENE,          // 測試用過場
    PATTERN,                // 招式
    COUNTER,                // 反擊
    UI_NORMAL,              // 一般UI
    DETAILED_RESULT_PANEL,  // 擊敗數、讚賞分數結果面板
    CLASSIC,                // 經典模式(Gameplay)
    CARNIVAL_SEASON1,       // 狂歡祭
    RUNNER,                 // 街機(Runner)
    SPREEADSHEADT,          // 平板模式(Gameplay)
    TEST,                   // 測試用Gameplay
    TEST_RUNNER,            // 測試用Runner
    TEST_MOCKINGBIRD,       // 測試用街機夜鶯
    KITCHEN_KNIFE_RUNNER,   // 廚房刀陣Runner
    RUNNER_BOSS_FIGHT,      // Runner結局戰 (Dummy give gameplayStrategy)
    ADVENTURE,              // 副線劇情
    DUMMY,
}

public class BaseStrategySelector : MonoBehaviour {

    [SerializeField]
    private eStrategy _currentStrategyId;
    private eStrategy _prevStrategyId;

    protected BaseStrategy _currentStrategy;

    protected virtual eStrategy[] enableStrategy {
        get {
            // This is a one-element array holding default(eStrategy), which is CUTSCENE, the first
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

    protected virtual void OnDestroy() {
        // If DUMMY is not in enableStrategy, this only logs an error and the current strategy
        // never gets OnExit.
        _prevStrategyId = eStrategy.DUMMY;
        SetStrategyByEnum(eStrategy.DUMMY);
    }

    protected virtual void Update() {
        _currentStrategy.Update();

        // The id can be changed in the Inspector. A change is applied in the same frame, after the
        // current strategy's Update.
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

        // Both ids follow the strategy's own StrategyEnumId, so Update does not switch again.
        _prevStrategyId = _currentStrategyId = _currentStrategy.StrategyEnumId;
    }

    protected void SetStrategyByEnum(eStrategy enumId) {
        System.Collections.Generic.IList<eStrategy> enableList = enableStrategy;
        var index = enableList.IndexOf(enumId);
        if (index == -1) {
            Debug.LogError("System.Enum.GetName(eStrategy, enumId) is NotConvertedAttribute in the enableStrategy array.");
            return;
        }

        // Entries act as prototypes. The first one with a matching id decides the type, and a
        // fresh instance is made with its parameterless constructor.
        foreach (var instance in StrategyDefine.StrategyInstances) {
            if (instance.StrategyEnumId != enumId) { continue; }
            var type = instance.GetType();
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
