/// <summary>
/// The particle effects manager under its earlier name: the same HamsterdamEffects instance.
/// </summary>
public static class EllerelEffects
{
	public static HamsterdamEffects Get()
	{
		return HamsterdamEffects.Get();
	}
}
