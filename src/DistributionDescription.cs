using UnityEngine;

/// <summary>
/// Base of the description asset for a distribution of the game (HamsterdamDistributionDescription
/// derives from it). No caller reads a setting from it.
/// </summary>
public class DistributionDescription : ScriptableObject
{
}
