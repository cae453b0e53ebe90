/// <summary>
/// Holds the animator parameter name under which enemy type values are written.
/// </summary>
public class AnimatorParameters
{
    public static string ENEMY_TYPE = "EnemyType";
}
