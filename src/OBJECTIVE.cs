/// <summary>
/// Objective kinds start at 1, so the default value 0 matches no member.
/// </summary>
public enum OBJECTIVE
{
    EXECUTION = 1,
    HIGHEST_COMBO,
    NUMBER_OF_SUCCESS_TIA,
    NUMBER_OF_SUCCESS_COUNTER,
    NUMBER_OF_P_AND_C,
    HEALTH
}
