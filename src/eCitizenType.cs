/// <summary>
/// Citizen kinds with explicit values: ADULT is 100 and BABY is 101.
/// </summary>
public enum eCitizenType
{
    ADULT = 100,
    BABY = 101
}
