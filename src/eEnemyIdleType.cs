/// <summary>
/// Enemy idle kinds grouped by hundreds: A idles in the 100s, B damaged at 201, C idles in the 300s
/// and the dead idle at 401. B_IDLE_DEFAULT stays at 0.
/// </summary>
public enum eEnemyIdleType
{
    B_IDLE_DEFAULT                          = 0,

    A_IDLE_AWAKE                            = 101,
    A_IDLE_VULNERABLE                       = 102,
    A_IDLE_DIZZY                            = 103,

    B_IDLE_DAMAGED                          = 201,

    C_IDLE_01                               = 301,
    C_IDLE_02                               = 302,
    C_IDLE_03                               = 303,

    PIM_DEAD_IDLE_01                        = 401
}
