using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// set prefab against reference enum type
    /// </summary>
    [System.Serializable]
    public class EnemyPrefabPair
    {
        /// <summary>
        /// Maps corresponding prefab object
        /// </summary>
        public eEnemyType EnemyType => _enemyType;
        /// <summary>
        /// Gets enemy prefrab object
        /// </summary>
        public GameObject PrefabObject => _prefab;

        /// <summary>
        /// Several pairs may name the same enemy type, and the prefab may be null; this class
        /// checks neither.
        /// </summary>
        [SerializeField]
        private eEnemyType _enemyType;
        [SerializeField]
        private GameObject _prefab;
    }
}
