/*
 * Names the property value types; None sits at 5, so a zero value means Color.
 */
namespace CinemaDirector
{
	public enum PropertyTypeInfo
	{
		Color,
		Double,
		Float,
		Int,
		Long,
		None,
		Quaternion,
		Vector2,
		Vector3,
		Vector4
	}
}
