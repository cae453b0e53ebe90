/// <summary>
/// Two attack method types, and attack point kinds with NONE at 0.
/// </summary>
public enum eAttackMethod
{
    TYPE_0,
    TYPE_1
}

public enum eAttackPointType
{
    NONE = 0,
    REGULAR_ATK,
    PERFECT_ATK,
    CHARGED_ATK
}
