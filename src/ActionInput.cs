/// <summary>
/// Input actions; None is value zero, so an unset ActionInput means no input.
/// </summary>
public enum ActionInput
{
    None,
    LightAttack,
    HeavyAttack,
    Dodge,
    AnyAttack
}
