using UnityEngine;

/// <summary>
/// Derives from DistributionDescription and adds only an empty constructor.
/// </summary>
public class HamsterdamDistributionDescription: DistributionDescription
{
    public HamsterdamDistributionDescription()
    {
    }
}
