/*
 * Each frame moves this object to the followed transform's world coordinates on the enabled axes
 * and resets its rotation to the fixed Euler angles.
 */
using UnityEngine;

/// <summary>
/// 負責從上往下投射影子的東東，允許被設定為根據某個特點的座標當影子的[X,Y,Z]中任一座標
/// </summary>
public class ShadowProjector : MonoBehaviour
{
    [SerializeField]
    private SmartTransform _followTarget;

    [SerializeField]
    private bool _updateWorldX = true;
    [SerializeField]
    private bool _updateWorldY = true;
    [SerializeField]
    private bool _updateWorldZ = true;

    [SerializeField]
    private Vector3 _fixedRotation = Vector3.zero;

    void Update()
    {
        // Disabled axes take their value from this zero vector, not from the current position:
        // following (3,5,2) with Y off gives (3,0,2).
        var originPos = Vector3.zero;
        var followPos = _followTarget.GetTransform().position;

        originPos.x = _updateWorldX ? followPos.x : originPos.x;
        originPos.y = _updateWorldY ? followPos.y : originPos.y;
        originPos.z = _updateWorldZ ? followPos.z : originPos.z;

        this.transform.position = originPos;
        this.transform.rotation = Quaternion.Euler( _fixedRotation );
    }
}
