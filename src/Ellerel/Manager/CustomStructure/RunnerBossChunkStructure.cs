/*
 * Holds Inspector-assigned GameObject references for a fixed sequence: a first chunk and an array
 * of chunks for phase 1, a first bridge, a phase 2 chunk, a second bridge and a phase 3 chunk.
 * Each reference is exposed through a read-only getter.
 */
using UnityEngine;

namespace Ellerel.Manager.CustomStructure
{
    [System.Serializable]
    public class RunnerBossChunkStructure
    {
        [SerializeField]
        private GameObject _phase1FirstChunk = null;

        /// <summary>
        /// Stays null until it is assigned in the Inspector; the getter returns this same array, so
        /// any change to its elements is seen by every caller.
        /// </summary>
        [SerializeField]
        private GameObject[] _phase1RunnTimeChunk = null;

        [SerializeField]
        private GameObject _bridge1 = null;

        [SerializeField]
        private GameObject _phase2Chunk = null;

        [SerializeField]
        private GameObject _bridge2 = null;

        [SerializeField]
        private GameObject _phase3Chunk = null;
        // --------------------------------------------- //

        public GameObject Phase1ChunkFirstChunk
        {
            get { return _phase1FirstChunk; }
        }

        public GameObject[] Phase1RunnTimeChunk
        {
            get { return _phase1RunnTimeChunk; }
        }

        public GameObject Bridge1
        {
            get { return _bridge1; }
        }

        public GameObject Phase2Chunk
        {
            get { return _phase2Chunk; }
        }

        public GameObject Bridge2
        {
            get { return _bridge2; }
        }

        public GameObject Phase3Chunk
        {
            get { return _phase3Chunk; }
        }
        // --------------------------------------------- //
    }
}
