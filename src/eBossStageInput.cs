/// <summary>
/// Boss stage inputs where the hundreds digit picks one step, two steps or a crate break. The last
/// digit picks the direction: 0 up, 1 down, 2 left, 3 right.
/// </summary>
public enum eBossStageInput
{
    NONE = 0,
    MOVE_UP_ONE_STEP = 100,
    MOVE_DOWN_ONE_STEP = 101,
    MOVE_LEFT_ONE_STEP = 102,
    MOVE_RIGHT_ONE_STEP = 103,
    MOVE_UP_TWO_STEP = 200,
    MOVE_DOWN_TWO_STEP = 201,
    MOVE_LEFT_TWO_STEP = 202,
    MOVE_RIGHT_TWO_STEP = 203,
    BREAK_UP_CRATE = 300,
    BREAK_DOWN_CRATE = 301,
    BREAK_LEFT_CRATE = 302,
    BREAK_RIGHT_CRATE = 303,
}
