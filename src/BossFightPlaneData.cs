using Ellerel.Character.CustomStructure;

/// <summary>
/// State of one platform of the boss fight's 3x3 grid: free, under attack, holding the boss's
/// hand, broken...
/// </summary>
public class BossFightPlaneData
{
	public eBossFightPlaneStatus CurrentStatus { get; private set; }

	public void SetStatus(eBossFightPlaneStatus status)
	{
		CurrentStatus = status;
	}
}
