/*
 * Holds a platform's traversal rules: jumping through from below, sliding through from the top,
 * and its platform type.
 */
using UnityEngine;

public class PlatformInfo : MonoBehaviour
{
    // HotFix : 强制设定某些地形上面可以直接滑行越过
    public static bool FORCE_SILDE_THROUGH_FROM_TOP_TRUE = true;

    /// <summary>
    /// able to jump through from below.
    /// </summary>
    [Tooltip("able to jump through from below.")]
    [SerializeField]
    private bool _permeableFromBelow;
    public bool PermeableFromBelow { get { return _permeableFromBelow; } set { _permeableFromBelow = value; } }

    [SerializeField]
    private ePlatformType _platformType;
    public ePlatformType PlatformType { get { return _platformType; } set { _platformType = value; } }

    [SerializeField]
    private bool _slideThroughFromTop = true;
    public bool SlideThroughFromTop { get { return _slideThroughFromTop; } set { _slideThroughFromTop = value; } }

    private void Awake()
    {
        // Replaces the inspector value with the static flag, so while that flag is true every
        // platform allows sliding through.
        _slideThroughFromTop = FORCE_SILDE_THROUGH_FROM_TOP_TRUE;

        // Needs a parent; a parent name starting with "wire" makes this a wire platform.
        string _name = this.gameObject.transform.parent.name;
        if (_name.StartsWith("wire"))
        {
            PlatformType = ePlatformType.WIRE;
        }
    }
}
