using System.Collections.Generic;

/// <summary>
/// A runner stage (a row of XML_RunnerData): how long the run lasts and the chunks its track is
/// built from, in order.
/// </summary>
public class RunnerData
{
    public string RunnerID;
    public float RunningTime;
    public List<string> Chunks = new List<string>();
}
