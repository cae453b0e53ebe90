

/// <summary>
/// Declares an empty class; MotionController keeps a list of its instances.
/// </summary>
public class NSController
{
  
}
