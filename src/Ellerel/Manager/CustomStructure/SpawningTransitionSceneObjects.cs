/*
 * Groups spawn settings set in the Inspector: three prefab-plus-local-position pairs, a starting
 * local position for the first cage, a citizen-count threshold and the spacing between cages. All
 * of them are exposed only through read-only getters. CustomPrefabLocalPosition pairs one prefab
 * with a local offset.
 */
using UnityEngine;

namespace Ellerel.Manager.CustomStructure
{
    [System.Serializable]
    internal class SpawningTransitionSceneObjects
    {
        [SerializeField]
        private CustomPrefabLocalPosition _triggerPlayerDoUnlockAnim = null;

        [SerializeField]
        private CustomPrefabLocalPosition _triggerDoUnlockToRunnerAnim = null;

        [SerializeField]
        private CustomPrefabLocalPosition _triggerSwitchToRunnerStrategy = null;

        /// <summary>
        /// Defaults to Vector3.zero; a value serialized in the scene or prefab replaces this field
        /// initializer.
        /// </summary>
        [SerializeField]
        private Vector3 _spawnFirstCageLocalPosition = Vector3.zero;

        /// <summary>
        /// Defaults to 9 when no serialized value exists; otherwise the Inspector value is used.
        /// </summary>
        [SerializeField]
        private int _spawnPlaneAfterHowManyCitizen = 9;

        /// <summary>
        /// Defaults to 10.0f; an Inspector value replaces it.
        /// </summary>
        [SerializeField]
        private float _distanceBetweenEachCage = 10.0f;
        // --------------------------------------------- //

        public float DistanceBetweenEachCage
        {
            get { return _distanceBetweenEachCage; }
        }

        public Vector3 SpawnFirstCageLocalPosition
        {
            get { return _spawnFirstCageLocalPosition; }
        }

        public int SpawnPlaneAfterHowManyCitizen
        {
            get { return _spawnPlaneAfterHowManyCitizen; }
        }

        public CustomPrefabLocalPosition TriggerPlayerDoUnlockAnim
        {
            get { return _triggerPlayerDoUnlockAnim; }
        }

        public CustomPrefabLocalPosition TriggerDoUnlockToRunnerAnim
        {
            get { return _triggerDoUnlockToRunnerAnim; }
        }

        public CustomPrefabLocalPosition TriggerSwitchToRunnerStrategy
        {
            get { return _triggerSwitchToRunnerStrategy; }
        }
    }

    [System.Serializable]
    internal class CustomPrefabLocalPosition
    {
        /// <summary>
        /// Has no initializer, so it is null until assigned in the Inspector.
        /// </summary>
        [SerializeField]
        private GameObject _prefab;

        /// <summary>
        /// Defaults to Vector3.zero unless an Inspector value is set.
        /// </summary>
        [SerializeField]
        private Vector3 _localPosition = Vector3.zero;
        // --------------------------------------------- //

        public GameObject Prefab
        {
            get { return _prefab; }
        }

        public Vector3 LocalPosition
        {
            get { return _localPosition; }
        }
    }
}
