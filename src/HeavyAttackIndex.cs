/// <summary>
/// Two heavy attack slots, with explicit values 0 and 1.
/// </summary>
public enum HeavyAttackIndex
{
    INDEX_0 = 0,
    INDEX_1 = 1
}
