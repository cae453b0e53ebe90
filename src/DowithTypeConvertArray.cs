/// <summary>
/// Delegate type for a callback that receives an array of TypeConvert values.
/// </summary>
public delegate void DoWithTypeConvertArray(TypeConvert[] aoParam);
