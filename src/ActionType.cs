/// <summary>
/// Two action kinds, with THROW as zero and HEAVY_ATTACK as one.
/// </summary>
public enum ActionType
{
    THROW,
    HEAVY_ATTACK
}
