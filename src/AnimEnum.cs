/// <summary>
/// Values the game writes to animator idle-type parameters.
/// </summary>
public static class AnimEnum
{
    /// <summary>
    /// IdleType of the second boss in the runner phase: 0 is the animator's default (running)
    /// idle, STOP makes it stand still.
    /// </summary>
    public enum RunnerBoss2IdleType
    {
        STOP = 1
    }
}
