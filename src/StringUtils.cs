/// <summary>
/// String helpers.
/// </summary>
public static class StringUtils
{
    /// <summary>
    /// Short for string.Format.
    /// </summary>
    public static string F(string format, params object[] args)
    {
        return string.Format(format, args);
    }
}
