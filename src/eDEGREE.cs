/// <summary>
/// Timing grades: NONE is 0, followed by PERFECT, GOOD and BAD.
/// </summary>
public enum eDEGREE
{
	NONE								= 0,
	PERFECT,
	GOOD,
	BAD
}
