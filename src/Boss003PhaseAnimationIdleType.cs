/// <summary>
/// Values of the player animator's PimIdleType float in the third boss fight. BOSS_CRUSH is 1,
/// the value the last-crush cutscene sets; the dizzy idle after being crushed is 2.
/// </summary>
public enum Boss003PhaseAnimationIdleType
{
    IDLE = 0,
    BOSS_CRUSH = 1,
    PIM_BEEN_CRUSHED_DIZZY = 2
}
