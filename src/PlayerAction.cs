/// <summary>
/// Player action kinds: LightAttack is 0 and HeavyAttack is 1.
/// </summary>
public enum PlayerAction
{
    LightAttack,
    HeavyAttack
}
