using UnityEngine;

/// <summary>
/// Debug read-out of the chain timeout: the time left before an idle combo chain breaks. It
/// counts down from the timeout set last, from the moment Start is called until Stop.
/// </summary>
public static class DebugChainTimeOutLabel
{
    private static float ms_TimeOut;
    private static float ms_StartTime;
    private static bool ms_Running;

    public static void SetTimeOut(float timeOut)
    {
        ms_TimeOut = timeOut;
    }

    public static void Start()
    {
        ms_StartTime = Time.time;
        ms_Running = true;
    }

    public static void Stop()
    {
        ms_Running = false;
    }
}
