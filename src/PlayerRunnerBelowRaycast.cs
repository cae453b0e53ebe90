/*
 * Finds the ground point under the character. It casts a ray down from far above the root to just
 * below it on the Terrain layer, takes the hit nearest the capsule's center, and prefers a bridge
 * platform when one lies within a tolerance of that hit. The chosen point has its height clamped
 * and is stored with its normal and collider. GetHitPoint runs this search on every call and
 * returns null when nothing was hit. GetHitPointNormal, GetHitCollider and Hitted only return what
 * the last search stored, so GetHitPoint must be called first to refresh them.
 */
using UnityEngine;
using System;


/// <summary>
/// PlayerRunnerRaycast と共通なコードが多いが、runner側の処理をなるべく触れないようにしたいので、
/// runner処理に影響を及ぼさないように別スクリプトに処理を分けた
/// </summary>
public class PlayerRunnerBelowRaycast : MonoBehaviour
{

    private bool _hitted;
    private Collider _hitCollider;

    Vector3 _hitPoint = Vector3.zero;
    Vector3 _hitPointNormal = Vector3.zero;

    /// <summary>
    /// World-space offset added to the root to get the ray's start; it is not rotated with the
    /// character.
    /// </summary>
    [SerializeField]
    private Vector3 OFFSET_HIGH = new Vector3(0.0f, 100.0f, 0.0f);
    [SerializeField]
    private Vector3 OFFSET_LOW = new Vector3(0.0f, -1.0f, 0.0f);


    /// <summary>
    /// Largest distance difference at which a bridge hit replaces a nearer non-bridge hit.
    /// </summary>
    [SerializeField]
    private float TOLERANCE_FOR_BRIDGE = 5.0f;

    /// <summary>
    /// Lower limit applied to the chosen hit point's y.
    /// </summary>
    [SerializeField]
    private float LOWEST_HEIGHT = -0.8f;

    /// <summary>cache</summary>
    CapsuleCollider _bodyCollider = null;

    private void Awake()
    {
        // Requires a CapsuleCollider on the same GameObject; the search reads its transform and
        // height.
        _bodyCollider = this.GetComponent<CapsuleCollider>();
    }


    /// <summary>
    /// 足元の当たり判定可能なオブジェクトを見つけ出す
    /// </summary>
    private void UpdateCollisionInfos()
    {
        bool isFindPlayerOrEnemy = false;

        //1.先に足元(下方向)の物体群を探索する
        isFindPlayerOrEnemy = this.UpdateBelowCollisionInfo(LayerMask.NameToLayer("Terrain"));
    }


    private bool UpdateBelowCollisionInfo(int layerMask)
    {
        Vector3 rootPosition = _bodyCollider.transform.position;
        // Hits are ranked by distance from the capsule's midpoint, i.e. root plus half the height
        // along its up axis.
        Vector3 centerPosition = rootPosition + _bodyCollider.transform.up.normalized * _bodyCollider.height / 2;
        Vector3 headPosition = rootPosition + _bodyCollider.transform.up.normalized * _bodyCollider.height;

        Vector3 beginRay = rootPosition + OFFSET_HIGH;
        Vector3 endRay = rootPosition + OFFSET_LOW;
        // With the default offsets this is 101, covering 100 above the root to 1 below it.
        float distance = Vector3.Distance(beginRay, endRay);


        //足元だけのチェックだと何かの拍子にすり抜けるバグが発生したので、結構大きめにレイを飛ばして、その中から適切な
        //物があるか探してみることにした
        RaycastHit[] hitInfos;
        // Converts the layer index to a mask bit, so layer 8 becomes 256.
        int layerMaskCalc = 1 << layerMask;
        hitInfos = Physics.RaycastAll(beginRay, -_bodyCollider.transform.up, distance, layerMaskCalc);


        bool IsBridgeType = false;
        int selectedIndex = Int32.MinValue;
        float smallestDistance = Single.MaxValue;



        int hitInfosCount = hitInfos.Length;
        for (int i = 0; i < hitInfosCount; i++)
        {
            var calcHitLength = Vector3.Distance(centerPosition, hitInfos[i].point);
            if (calcHitLength < smallestDistance)
            {
                selectedIndex = i;
                smallestDistance = calcHitLength;

                var platform = hitInfos[i].collider.GetComponent<PlatformInfo>();
                if (platform != null)
                {
                    IsBridgeType = (platform.PlatformType == ePlatformType.BRIDGE);
                }
            }
        }

        //地面が一個も見つからなかった場合、falseを返す
        if (smallestDistance == Single.MaxValue)
        {
            _hitted = false;
            return false;
        }


        //足場優先度１　橋によるブレ差
        if (!IsBridgeType)
        {
            // When the nearest hit is not a bridge, the first bridge in array order within
            // tolerance wins even though it is farther. For example, ground at distance 1 and a
            // bridge at 4 differ by 3, which is below 5, so the bridge is chosen.
            for (int i = 0; i < hitInfosCount; i++)
            {
                var platform = hitInfos[i].collider.GetComponent<PlatformInfo>();
                if (platform == null) continue;

                if (platform.PlatformType == ePlatformType.BRIDGE)
                {
                    var calcHitLength = Vector3.Distance(centerPosition, hitInfos[i].point);
                    if (Mathf.Abs(calcHitLength - smallestDistance) < TOLERANCE_FOR_BRIDGE)
                    {
                        selectedIndex = i;
                        IsBridgeType = true;
                        smallestDistance = calcHitLength;


                        break;
                    }
                }
            }
        }


        //足場になるcolliderを見つけられた時点で、ブレを直して返してみる
        _hitPoint = hitInfos[selectedIndex].point;
        // With the default, a hit at y -2 is stored as y -0.8.
        _hitPoint.y = Mathf.Clamp(_hitPoint.y, LOWEST_HEIGHT, float.MaxValue);

        _hitPointNormal = hitInfos[selectedIndex].normal;
        _hitCollider = hitInfos[selectedIndex].collider;
        _hitted = true;

        return true;
    }


    #region option

    public Vector3? GetHitPoint()
    {
        this.UpdateCollisionInfos();
        if (!_hitted) return null;
        return _hitPoint;
    }

    public Vector3 GetHitPointNormal()
    {
        return _hitPointNormal;
    }

    public Collider GetHitCollider()
    {
        return _hitCollider;
    }

    public bool Hitted
    {
        get { return _hitted; }
    }


    #endregion
}
