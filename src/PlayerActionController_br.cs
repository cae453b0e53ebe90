/// <summary>
/// The player's action controller in the battle ring prototype (PrototypeBattleRingLevelManager):
/// the regular player action controller, kept as its own type for that scene.
/// </summary>
public class PlayerActionController_br : PlayerActionController
{
}
