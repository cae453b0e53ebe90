using System.Collections.Generic;
using UnityEngine;

namespace Ellerel.Utility.CustomStructure
{
    /// <summary>
    /// One recorded frame of the runner player, replayed later by a following citizen: where the
    /// player was, its vertical speed, and the animation changes that happened in that frame.
    /// </summary>
    public class CustomFrameRecordStructure
    {
        public Vector3 Position;
        public float VerticalSpeed;
        public List<ePlayerRecordAnimationType> RecordAnimationTypes = new List<ePlayerRecordAnimationType>();
    }
}
