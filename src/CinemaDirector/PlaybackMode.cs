/*
 * Says when playback is allowed: never, only at runtime, only in edit mode, or in both.
 */
namespace CinemaDirector
{
    public enum PlaybackMode
    {
        Disabled,
        Runtime,
        EditMode,
        RuntimeAndEdit
    }
}
