/// <summary>
/// Districts numbered in steps of 100, from CANAL at 100 to FOUNDARY at 500.
/// </summary>
public enum eDistrict
{
	CANAL		= 100,
    RED_LIGHT	= 200,
    MARLO		= 300,
    WASTELAND	= 400,
    FOUNDARY	= 500
}
