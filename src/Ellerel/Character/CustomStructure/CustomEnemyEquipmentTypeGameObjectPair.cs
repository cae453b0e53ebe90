/*
 * Inspector-serializable pair that links one enemy equipment type to the GameObject shown for it.
 */
using System;
using UnityEngine;

namespace Ellerel.Character.CustomStructure
{
    [Serializable]
    public class CustomEnemyEquipmentTypeGameObjectPair 
    {
        [SerializeField]
        public eEnemyEquipmentType Type;

        [SerializeField]
        public GameObject GameObject;
    }
    
}
