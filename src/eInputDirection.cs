/// <summary>
/// Four input directions, from UP at 0 through RIGHT at 3.
/// </summary>
public enum eInputDirection
{
    UP,
    DOWN,
    LEFT,
    RIGHT
}
