// no type for stage
public enum STAGE_TYPE
{
	/// <summary>
	/// FIGHTER is 0, the default of an unset field; RUNNER is 1, BOSS 2.
	/// </summary>
	FIGHTER = 0,
    RUNNER,
    BOSS
}
