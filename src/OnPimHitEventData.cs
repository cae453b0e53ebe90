/*
 * Event asset for the OnPimHit function carrying a particle system and a drawOnTop flag; only the
 * flag goes into the argument, e.g. {"drawOnTop":"True"}.
 */
using UnityEngine;

public class OnPimHitEventData : EventData
{
    public ParticleSystem particles;
    [TooltipAttribute("Is this a effect draw on all gameobjects in world space?")] public bool drawOnTop;

    public override string functionName
    {
        get { return "OnPimHit"; }
    }

    public override string argument
    {
        get { return "{" + string.Format("\"drawOnTop\":\"{0}\"", drawOnTop) + "}"; }
    }
}
