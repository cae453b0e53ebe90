/// <summary>
/// Groups uint bit masks marked with StateFlag. Null sets no bits, and each other mask sets exactly
/// one bit, so states can be combined with OR and tested with AND.
/// </summary>
public static class GameStateFlags
{
    [StateFlag]
    public const uint Null = 0;

    [StateFlag]
    public const uint Running = 1 << 0;

    [StateFlag]
    public const uint Wait = 1 << 1;

    [StateFlag]
    public const uint WindUp = 1 << 2;

    [StateFlag]
    public const uint Attack = 1 << 3;

    [StateFlag]
    public const uint HitLocked = 1 << 4;

    [StateFlag]
    public const uint Thrown = 1 << 5;

    [StateFlag]
    public const uint Stunned = 1 << 6;

    [StateFlag]
    public const uint Defeated = 1 << 7;

    /// <summary>
    /// 256 equals 1 &lt;&lt; 8, which is the next bit after Defeated.
    /// </summary>
    [StateFlag]
    public const uint Acting = 256;
}
