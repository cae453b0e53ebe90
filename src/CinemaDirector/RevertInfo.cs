/*
 * Declares RevertMode, the CutsceneHandler delegate and two internal contracts; IRevertable keeps
 * separate edit-mode and runtime revert modes and returns cached state as a RevertInfo array.
 */
using UnityEngine;

namespace CinemaDirector
{
    public enum RevertMode
    {
        Revert,
        Finalize,
    }
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);
}

namespace CinemaDirector.Helpers
{
    internal interface IBakeable
    {
        void Bake();
    }

    internal interface IRevertable
    {
        RevertMode EditorRevertMode { get; set; }
        RevertMode RuntimeRevertMode { get; set; }
        RevertInfo[] CacheState();
    }
}
