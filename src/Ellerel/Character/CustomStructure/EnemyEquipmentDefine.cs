/*
 * Holds an inspector-filled list of type-to-GameObject pairs and one current type, and switches
 * which of those equipment objects is active. Every lookup scans the array in order and stops at
 * the first pair whose type matches, so with duplicate types only the first entry is activated or
 * returned. ActiveEquipment turns every listed object off before turning on the match, leaving at
 * most one entry active. CurrentEquipmentType changes only on a successful activation or through
 * CleanCurrentWeapon.
 */
using System;
using UnityEngine;

namespace Ellerel.Character.CustomStructure
{
    /// <summary>
    /// 負責定義敵人身上裝備所有物件的型別
    /// </summary>
    [Serializable]
    public class EnemyEquipmentDefine
    {
        [SerializeField]
        private CustomEnemyEquipmentTypeGameObjectPair[] _equipments;

        public eEnemyEquipmentType CurrentEquipmentType;

        public void DeactiaveAllEquipments()
        {
            foreach (var equipments in _equipments)
            {
                equipments.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Turns off only the first matching object and leaves CurrentEquipmentType unchanged, so
        /// ActiveCurrentEquipment can show it again later.
        /// </summary>
        public void DeactiaveEquipment(eEnemyEquipmentType type)
        {
            foreach (var equipments in _equipments)
            {
                if (equipments.Type == type)
                {
                    equipments.GameObject.SetActive(false);
                    break;
                }
            }
        }

        public void CleanCurrentWeapon()
        {
            this.CurrentEquipmentType = eEnemyEquipmentType.NONE;
        }

        /// <summary>
        /// 啟動指定Type的Game Object，回傳該Game Object或是null
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public GameObject ActiveEquipment(eEnemyEquipmentType type)
        {
            // Turning everything off first is what keeps at most one equipment object from this
            // list visible after the call.
            DeactiaveAllEquipments();

            foreach (var equipments in _equipments)
            {
                if (equipments.Type != type)
                {
                    continue;
                }
                equipments.GameObject.SetActive(true);
                this.CurrentEquipmentType = type;
                return equipments.GameObject;
            }

            // No pair matched: every object stays off and CurrentEquipmentType keeps its previous
            // value.
            return null;
        }

        public GameObject GetEquipment(eEnemyEquipmentType type)
        {
            foreach (var equipments in _equipments)
            {
                if (equipments.Type != type)
                {
                    continue;
                }

                return equipments.GameObject;
            }

            return null;
        }

        /// <summary>
        /// Re-applies CurrentEquipmentType; after CleanCurrentWeapon this looks up NONE, which
        /// shows something only if a pair is typed NONE.
        /// </summary>
        public void ActiveCurrentEquipment()
        {
            this.DeactiaveAllEquipments();
            this.ActiveEquipment(this.CurrentEquipmentType);
        }

        public GameObject GetCurrentEquipment()
        { 
            foreach (var equipments in _equipments)
            {
                if (equipments.Type != this.CurrentEquipmentType)
                {
                    continue;
                }

                return equipments.GameObject;
            }

            return null;
        }





    }
}
