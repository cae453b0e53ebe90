/// <summary>
/// Camera idle kinds: DEFAULT is 0, and the nonzero values are grouped by thousands.
/// </summary>
public enum eCameraIdleType
{
    DEFAULT = 0,
    BOSS03_PH03_IN_AIR = 1001,
    BOSS03_PH03_BLOCKING = 1002,
    BOSS03_PH03_DIZZY = 1003,
    DRUNK_SWAY = 2001,
}
