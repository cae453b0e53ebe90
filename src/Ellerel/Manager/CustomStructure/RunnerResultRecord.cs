namespace Ellerel.Manager.CustomStructure
{
    /// <summary>
    /// What happened during one runner stage, shown on its result panel: seeds collected, lost
    /// and passed (every seed that reached the player's line, taken or not), crashes into
    /// obstacles, things destroyed, and the whole seconds spent.
    /// </summary>
    public class RunnerResultRecord
    {
        public int SeedsCollected;
        public int SeedLost;
        public int SeedPassed;
        public int Crashed;
        public int ThingsDestroyed;
        public int TimeSpent;
    }
}
