/*
 * Serializable inspector record that pairs a weapon name string with a MeshMaterialPair, both
 * exposed through read-only getter properties.
 */
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    [System.Serializable]
    public class WeaponNamePartsPair
    {
        [SerializeField]
        private string _weaponName;
        [SerializeField]
        private MeshMaterialPair _meshMaterial;
        public string WeaponName { get { return this._weaponName; } }
        public MeshMaterialPair MeshMaterialPair { get { return this._meshMaterial; } }
    }
}
