// Stand-in for Better Trails (PigeonCoopToolkit.Effects.Trails.SmokeTrail): keeps whether it emits; no trail is drawn.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class SmokeTrail : MonoBehaviour
    {
        public bool Emit = true;

        // Drops the trail drawn so far and sets whether it keeps emitting.
        public void ClearSystem(bool emitState)
        {
            Emit = emitState;
        }
    }
}
