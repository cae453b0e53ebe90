/// <summary>
/// The size of the enemy a camera cue is for, sent to the camera animator's EnemyType parameter.
/// Same numbers as eEnemyType: small 0, medium 1, large 2.
/// </summary>
public enum eCamEnemyType
{
    SMALL_ENEMY = 0,
    MEDIUM_ENEMY = 1,
    LARGE_ENEMY = 2,
}
