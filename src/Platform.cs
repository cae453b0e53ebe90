/// <summary>
/// Platforms in declaration order, from Desktop at 0 through Wii at 6.
/// </summary>
public enum Platform {
    Desktop,
    iOS,
    Android,
    Web,
    XBox,
    PS3,
    Wii
}
