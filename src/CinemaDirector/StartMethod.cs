/*
 * Start methods; value 0 is OnStart, and None is last at 3.
 */
namespace CinemaDirector
{
    public enum StartMethod
    {
        OnStart,
        OnTrigger,
        OnTriggerStayAndButtonDown,
        None
    }
}
