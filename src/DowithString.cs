/// <summary>
/// Delegate type for a callback that receives one string and returns nothing.
/// </summary>
public delegate void DoWithString(string oStr);
