/// <summary>
/// Strategy of the main menu scene. The menu is driven by its UI (UIMenu_Stable), so the strategy
/// only marks that no gameplay is running.
/// </summary>
public class MainMenuStrategy : BaseStrategy
{
    public override eStrategy StrategyEnumId
    {
        get { return eStrategy.MAIN_MENU; }
    }
}
