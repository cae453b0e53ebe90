/// <summary>
/// The UI root under its earlier name: the same HamsterdamUGUIManager.
/// </summary>
public static class EllerelUGUIManager
{
	public static HamsterdamUGUIManager Get()
	{
		return HamsterdamUGUIManager.Get();
	}
}
