/// <summary>
/// Portrait variants: NORMAL is 0, and the others count up to DOT at 6.
/// </summary>
public enum PIMM_PORTRAIT
{
    NORMAL = 0,
    CRITICAL,
    DEATH,
    GETHIT,
    HEAL_ABSORB,
    KO_ABSORB,
    DOT
}
