/// <summary>
/// Touch gesture kinds with None at 0. The swipe, double-tap, tap, press and drag kinds follow,
/// numbered in declaration order.
/// </summary>
public enum ScreenGestures
{
    None = 0,
    SwipeUp,
    SwipeDown,
    SwipeLeft,
    SwipeRight,
    DoubleTap,
    DoubleTappedUp,
    DoubleTappedDown,
    DoubleTappedLeft,
    DoubleTappedRight,
    DoubleTappedTopLeft,
    DoubleTappedTopRight,
    DoubleTappedBottomLeft,
    DoubleTappedBottomRight,
    Tap,
    StartPress,
    Press,
    PressOut,
    DragUp,
    DragDown,
    DragLeft,
    DragRight,
}
