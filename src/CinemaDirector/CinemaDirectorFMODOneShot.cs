/*
 * Cutscene actor event that writes an FMOD one-shot event name onto each actor's
 * FMODStoryBoardOneShot and plays that event at once. CacheState records the name each actor
 * currently holds, so the cutscene system can restore it under the chosen revert mode. Trigger
 * overwrites the name and plays the sound, and Reverse leaves both untouched.
 */
using System;
using System.Collections.Generic;
using CinemaDirector.Helpers;
using FMOD.Studio;
using UnityEngine;
using STOP_MODE = FMOD.Studio.STOP_MODE;
using Object = UnityEngine.Object;

namespace CinemaDirector
{
    [CutsceneItem("Custom", "FMOD One Shot",
        new[] {CutsceneItemGenre.ActorItem})]
    public class CinemaDirectorFMODOneShot : CinemaActorEvent, IRevertable
    {
        [SerializeField] private RevertMode _editorRevertMode;
        [SerializeField] private string _fmodOneShot = string.Empty;
        [SerializeField] private RevertMode _runtimeRevertMode;

        #region Public property

        public RevertMode EditorRevertMode
        {
            get { return _editorRevertMode; }
            set { _editorRevertMode = value; }
        }

        public RevertMode RuntimeRevertMode
        {
            get { return _runtimeRevertMode; }
            set { _runtimeRevertMode = value; }
        }

        #endregion

        #region Public methods

        // Walks the actors from GetActors and skips null ones and those without the component.
        // Each match yields one RevertInfo carrying the current name under the member name
        // FMODOneShot, and no matches gives an empty array.
        public RevertInfo[] CacheState()
        {
            var actors = new List<Transform>(GetActors());
            var revertInfos = new List<RevertInfo>();
            for (var i = 0; i < actors.Count; i++)
            {
                var actor = actors[i];
                if (actor == null) continue;
                var fmodOneShot = actor.GetComponent<FMODStoryBoardOneShot>();
                if (fmodOneShot != null)
                    revertInfos.Add(new RevertInfo(this, fmodOneShot, "FMODOneShot", fmodOneShot.FMODOneShot));
            }

            return revertInfos.ToArray();
        }

        public override void Trigger(GameObject actor)
        {
            // The sound plays whenever actor is non-null, even if the actor has no
            // FMODStoryBoardOneShot to receive the name.
            if (actor != null)
            {
                // Write FMOD one shot name to FMODStoryBoardOneShot
                var fmodOneShot = actor.GetComponent<FMODStoryBoardOneShot>();
                if (fmodOneShot != null) fmodOneShot.FMODOneShot = _fmodOneShot;

                // Play one shot immediately 
                FMODAudioManager.Get().PlayOneShot(_fmodOneShot);
            }
        }

        public override void Reverse(GameObject actor)
        {
        }

        #endregion
    }
}
