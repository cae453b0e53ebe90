/// <summary>
/// Supported types sit 1000 apart with explicit values, so each stays fixed.
/// </summary>
public enum eControllerType {

    // unknown or not supported
    NONE = 0,

    // known as supported
    XBOX_360 = 1000,
    SWITCH_PRO = 2000,
    SWITCH_JOYCON = 3000
}
