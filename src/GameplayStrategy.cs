
/// <summary>
/// Gives scene code one access point to a strategy selector, with named methods that each build a
/// fresh strategy object and pass it to the inherited SetStrategy. The static Instance is set in
/// Awake, cleared in OnDestroy and looked up in the scene by Get when empty; IsRunnerStrategy reads
/// the current strategy through that same static.
/// </summary>
public class GameplayStrategy : BaseStrategySelector
{
    /// <summary>
    /// Shared by Get and IsRunnerStrategy; it holds whichever component ran Awake last.
    /// </summary>
    private static GameplayStrategy Instance;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Instance = null;
    }

    public static GameplayStrategy Get()
    {
        // Covers calls made before this component's Awake or after its OnDestroy; if no such
        // component exists in the scene, Get returns null.
        if(Instance == null) {
            Instance = FindObjectOfType<GameplayStrategy>();
        }
        return Instance;
    }

    /// <summary>
    /// Every call creates a new strategy object, even when one of the same kind is already current.
    /// </summary>
    public void SwitchToPrototypePhase4()
    {
        SetStrategy(new PrototypePhase4Strategy());
    }

    public void SwitchToRunner()
    {
        SetStrategy(new TestRunnerStrategy());
    }

    public void SwitchToDummy()
    {
        SetStrategy(new DummyStrategy());
    }

    public void SwitchToTransition()
    {
        SetStrategy(new TransitionStrategy());
    }

    public void SwitchToFirstBossFight()
    {
        SetStrategy(new BossFightStrategy());
    }

    public void SwitchToThirdBossRunnerStage()
    {
        SetStrategy(new ThirdBossFight_RunnerStageStrategy());
    }

    public void SwitchToThirdBossBeatUpStage()
    {
        SetStrategy(new ThirdBossFight_BeatUpStageStrategy());
    }


    protected override void Update()
    {
        base.Update();

        if(!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION) {
            return;
        }
    }

    public bool IsRunnerStrategy()
    {
        // True for four ids: TEST_RUNNER, RUNNER_BOSS_FIGHT, SECOND_MINI_BOSS_FIGHT and
        // THIRD_BOSS_FIGHT_RUNNER_STAGE. It reads the static Instance, not this object.
        return Instance._currentStrategy.StrategyEnumId == eStrategy.TEST_RUNNER ||
            Instance._currentStrategy.StrategyEnumId == (eStrategy.RUNNER_BOSS_FIGHT) ||
            Instance._currentStrategy.StrategyEnumId == (eStrategy.SECOND_MINI_BOSS_FIGHT) || 
            Instance._currentStrategy.StrategyEnumId == (eStrategy.THIRD_BOSS_FIGHT_RUNNER_STAGE);
    }

    protected override eStrategy[] enableStrategy {
        get {
            // Each read allocates a new array of sixteen ids.
            return new[]
            {
                eStrategy.DUMMY,
                eStrategy.PROTOTYPE_PHASE_4,
                eStrategy.TEST_ANIMATION,
                eStrategy.TUTORIAL,
                eStrategy.TEST_RUNNER,
                eStrategy.MAIN_MENU,
                eStrategy.TRANSITION,
                eStrategy.BOSS_FIGHT,
                eStrategy.THIRD_BOSS_FIGHT,
                eStrategy.THIRD_BOSS_FIGHT_RUNNER_STAGE,
                eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE,
                eStrategy.RUNNER_BOSS_FIGHT,
                eStrategy.FIRST_MINI_BOSS_FIGHT,
                eStrategy.SECOND_MINI_BOSS_FIGHT,
                eStrategy.THIRD_MINI_BOSS_FIGHT,
                eStrategy.LEGACY_PROJECTILE_PHASE_4,
            };
        } 
    }
}
