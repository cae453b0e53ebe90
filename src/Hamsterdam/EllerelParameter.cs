/// <summary>
/// The tuning parameters under their earlier name: the same scene HamsterdamParameter instance.
/// </summary>
public static class EllerelParameter
{
	public static HamsterdamParameter Instance
	{
		get { return HamsterdamParameter.Instance; }
	}
}
