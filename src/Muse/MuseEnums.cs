using System;

/// <summary>
/// Enum helpers.
/// </summary>
public static class MuseEnums
{
    /// <summary>
    /// The member of T named by the text (case as written); throws for a name T does not have.
    /// </summary>
    public static T Parse<T>(string name) where T : struct
    {
        return (T)Enum.Parse(typeof(T), name);
    }
}
