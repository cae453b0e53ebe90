/// <summary>
/// Additive moveset sent to the animator's AdditiveGenericType parameter. The common hit reaction
/// set is the regular get-hit reaction (eAdditiveAnimType.REGULAR_ATTACK_GET_HIT).
/// </summary>
public enum MovesetAdditiveType
{
    None = 0,
    CommonHitReactionSet = 1000,
}
