/// <summary>
/// Resolution aspect ratios, and quality levels that start at 1, so a zero value matches no level.
/// </summary>
public enum eResolutionType
{
    eRESOLUTION_16X9,
    eRESOLUTION_16X10,
    eRESOLUTION_4X3
}

public enum eQualityLevel
{
    LOW = 1,
    MEDIUM = 2,
    HIGH = 3,
}
