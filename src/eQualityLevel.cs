/// <summary>
/// The settings menu's resolution and quality choices; the first button is LOW (1).
/// </summary>
public enum eQualityLevel
{
    NONE = 0,
    LOW = 1,
    MEDIUM = 2,
    HIGH = 3,
}
