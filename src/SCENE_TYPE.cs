/// <summary>
/// Scene kinds numbered from Combat_NewChainRule at 0 up to Character at 8.
/// </summary>
public enum SCENE_TYPE {
	Combat_NewChainRule = 0,
    Combat_NewChainRule_Push,
    Combat_TapEnemyToThrow,
    Combat_SwipeUpToThrow,
    Combat_TapToThrow,
	Combat_RunWorld,
	Combat_TwoSide,
	Combat_TwoSideInput,
	Character
	
}
