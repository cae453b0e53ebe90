/*
 * Lists the genres of cutscene items, implicitly numbered from ActorItem at 0 to ComponentItem at
 * 8.
 */
namespace CinemaDirector
{
    public enum CutsceneItemGenre
    {
        ActorItem,
        AudioClipItem,
        CameraShot,
        CurveClipItem,
        GlobalItem,
        MecanimItem,
        MultiActorCurveClipItem,
        TransformItem,
        ComponentItem
    }
}
