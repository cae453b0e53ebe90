/// <summary>
/// DLC kinds: NONE is 0, and the single set is 1000.
/// </summary>
public enum eDLCType
{
    NONE                    = 0,

    KICKSTARTER_SET         = 1000
}
