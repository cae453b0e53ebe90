using UnityEngine;

/// <summary>
/// Item tuning asset that HamsterdamParameter exposes beside ParameterDescription (UsingItemDataSetting).
/// No script reads a value from it yet.
/// </summary>
public class ItemDataSetting : ScriptableObject
{
}
