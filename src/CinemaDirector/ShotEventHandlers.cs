/*
 * Delegates for shot begin and end events, both receiving a sender and ShotEventArgs.
 */
namespace CinemaDirector
{
    public delegate void ShotBeginsEventHandler(object sender, ShotEventArgs e);
    public delegate void ShotEndsEventHandler(object sender, ShotEventArgs e);
}
