/// <summary>
/// Enemy states numbered 0 to 5 in declaration order, with IDLE first.
/// </summary>
public enum eEnemyState
{
    IDLE        =   0,
    BLOCK,
    DODGE,
    CORE_DAMAGE,
    BE_EXECU,
    Death
}
