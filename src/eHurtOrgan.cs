/// <summary>
/// The body part that takes a hit: HEAD is 0 and STOMACH is 1.
/// </summary>
public enum eHurtOrgan
{
    HEAD                            = 0,
    STOMACH                         = 1
}
