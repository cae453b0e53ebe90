/// <summary>
/// Generic bit tests and bit edits for flag values. Each method unboxes both arguments to int, so T
/// must box as int, for example an int-backed enum.
/// </summary>
public static class FlagsExtensions
{
    public static bool BitCheck<T>(this T mask, T flag) where T : struct
    {
        int intMask = (int)(object)mask;
        int intFlag = (int)(object)flag;

        // True if any bit of flag is set in mask, so 0b0101 with 0b0100 gives true. A zero flag
        // always gives false.
        return (intMask & intFlag) != 0;
    }

    public static void SetBit<T>(ref T mask, T flag)
        where T : struct
    {
        int intMask = (int)(object)mask;
        int intFlag = (int)(object)flag;

        mask = (T)(object)(intMask | intFlag);
    }

    public static void UnsetBit<T>(ref T mask, T flag) where T : struct
    {
        int intMask = (int)(object)mask;
        int intFlag = (int)(object)flag;

        // Clears only the bits of flag, so 0b0111 with flag 0b0010 becomes 0b0101.
        mask = (T)(object)(intMask & ~intFlag);
    }
}
