using System;

/// <summary>
/// Marks a uint constant as one of the state bits a behaviour state can stand for
/// (GameStateFlags).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class StateFlagAttribute : Attribute
{
}
