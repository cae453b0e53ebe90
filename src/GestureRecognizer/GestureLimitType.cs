/*
 * Gesture limit kinds: None, RectBoundsIgnore and RectBoundsClamp, valued 0 to 2.
 */
namespace GestureRecognizer
{
    public enum GestureLimitType
    {
        None,
        RectBoundsIgnore,
        RectBoundsClamp
    }
}
