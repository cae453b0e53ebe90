// 工具型別
using Ellerel.Character.CustomStructure;
using UnityEngine;

/// <summary>
/// 負責記錄敵人身上有哪些裝備
/// </summary>
public class EnemyEquipments : MonoBehaviour
{
    /// <summary>
    /// Hand-weapon equipment set filled in the inspector and exposed read-only through HandWeapons.
    /// </summary>
    [SerializeField]
    private EnemyEquipmentDefine _handWeapons;

    public EnemyEquipmentDefine HandWeapons => _handWeapons;
}
