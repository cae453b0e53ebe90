/*
 * Maps each eSecondMiniBossPhase value to an array of GameObjects set in the Inspector, alongside
 * a single first chunk. GetChunks scans the PhaseChunkSetting entries in order and returns the
 * array of the first entry whose Phase matches.
 */
using UnityEngine;

namespace Ellerel.Manager.CustomStructure
{
    [System.Serializable]
    public class SecondMiniBossChunkStructure
    {
        [SerializeField]
        private GameObject _firstChunk = null;

        [SerializeField]
        private SecondMiniBossPhase2ChunkStructure[] _phaseChunkSetting = null;
        // --------------------------------------------- //

        public GameObject FirstChunk
        {
            get { return _firstChunk; }
        }

        public SecondMiniBossPhase2ChunkStructure[] PhaseChunkSetting
        {
            get { return _phaseChunkSetting; }
        }
        // --------------------------------------------- //

        public GameObject[] GetChunks(eSecondMiniBossPhase phase)
        {
            // A linear scan; if two entries share a phase, the earlier one wins and later ones are
            // never reached.
            for (int i = 0; i < PhaseChunkSetting.Length; i++)
            {
                if (PhaseChunkSetting[i].Phase == phase)
                {
                    return PhaseChunkSetting[i].RunnTimeChunk;
                }
            }

            // Reached when no entry matches, including when the array is empty; the phase is
            // logged and null is returned, so callers must handle null.
            Debug.LogError("Get no chunk : phase = " + phase);

            return null;
        }
    }

    /// <summary>
    /// A single Inspector entry that pairs a phase value with its array of chunk GameObjects.
    /// </summary>
    [System.Serializable]
    public class SecondMiniBossPhase2ChunkStructure
    {
        [SerializeField]
        private eSecondMiniBossPhase _phase;

        [SerializeField]
        private GameObject[] _runnTimeChunk = null;
        // --------------------------------------------- //

        public eSecondMiniBossPhase Phase
        {
            get { return _phase; }
        }

        public GameObject[] RunnTimeChunk
        {
            get { return _runnTimeChunk; }
        }
        // --------------------------------------------- //
    }
}
