/// <summary>
/// Joy-Con snap directions: NONE is 0, and the four directions run counterclockwise from RIGHT at 1
/// to DOWN at 4.
/// </summary>
public enum eJoyConSnapDirection
{
    NONE                                    = 0,
    RIGHT                                   = 1,
    UP                                      = 2,
    LEFT                                    = 3,
    DOWN                                    = 4,
}
