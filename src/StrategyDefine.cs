/*
 * Creates one shared instance of each strategy class in a fixed array when StrategyDefine is first
 * used.
 */
using UnityEngine;
using DG.Tweening;

public static class StrategyDefine
{
    /// <summary>
    /// Entries are created once, so every caller reading an index gets the same object; inserting
    /// or reordering entries shifts the position of every later one.
    /// </summary>
    public static BaseStrategy[] StrategyInstances = new BaseStrategy[] {
        new DummyStrategy(),
        new PrototypePhase4Strategy(),
        new TestAnimationStrategy(),
        new TutorialStrategy(),
        new TestRunnerStrategy(),
        new MainMenuStrategy(),
        new TransitionStrategy(),
        new BossFightStrategy(),
        new RunnerBossFightStrategy(),
        new LegacyProjectilePhase4Strategy(),
        new ThirdBossFightStrategy(),
        new ThirdBossFight_RunnerStageStrategy(),
        new ThirdBossFight_BeatUpStageStrategy(),
		new FirstMiniBossFightStrategy(),
		new SecondMiniBossFightStrategy(),
		new ThirdMiniBossFightStrategy()
    };
}
