/// <summary>
/// Two locator states; Def is an alias equal to Outer.
/// </summary>
public enum eEnemyLocatorStatePh4
{
    Outer,
    Inner,
    Def = Outer
}
