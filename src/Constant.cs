/// <summary>
/// Fixed values of the core-mechanic prototype.
/// </summary>
public static class Constant
{
    /// <summary>
    /// An enemy whose core is damaged is as good as dead (EnemyCtrl: "核心損壞 基本上為死亡狀態").
    /// </summary>
    public const eEnemyState DieState = eEnemyState.CORE_DAMAGE;
}
