/// <summary>
/// Hurt intensity levels with explicit values: SMALL 0, BIG 1, CHARGED 2.
/// </summary>
public enum eHurtIntensity
{
    SMALL                           = 0,
    BIG                             = 1,
    CHARGED                         = 2
}
