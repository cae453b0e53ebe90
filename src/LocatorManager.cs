using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The scene's named positions (eLocatorType): where the player stands, the enemy slots A/B/C/D,
/// the crowd slots, the boss-fight spots, the projectile root. A locator is a transform listed in
/// _locators or a child named after its type (e.g. "B_1"); a locator the scene does not place is
/// made as a child at the manager's origin, so callers always get a transform to use.
/// Each locator's local pose when first found is its origin: ResetOrigin puts every locator back
/// there. While the execution button is dragged, the waiting B slots move by
/// _draggingExecutionOffset and come back when the drag ends.
/// </summary>
public class LocatorManager : MonoBehaviour
{
    [Serializable]
    public class LocatorEntry
    {
        public eLocatorType Type;
        public Transform Locator;
    }

    private static readonly eLocatorType[] DRAGGING_EXECUTION_LOCATORS = new eLocatorType[] {
        eLocatorType.B_1,
        eLocatorType.B_2,
        eLocatorType.B_3,
    };

    private static LocatorManager ms_Instance;

    [SerializeField]
    private LocatorEntry[] _locators;

    [SerializeField]
    private Vector3 _draggingExecutionOffset = new Vector3(0f, 0f, -1f);

    [SerializeField]
    private float _draggingExecutionTweenDuration = 0.2f;

    private Dictionary<eLocatorType, Transform> _locatorMap;
    private Dictionary<Transform, Vector3> _originPositions;
    private Dictionary<Transform, Quaternion> _originRotations;

    public static LocatorManager Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<LocatorManager>();
        }
        return ms_Instance;
    }

    private void Awake()
    {
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
        BuildMap();
    }

    private void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    private void BuildMap()
    {
        if (_locatorMap != null)
        {
            return;
        }

        _locatorMap = new Dictionary<eLocatorType, Transform>();
        _originPositions = new Dictionary<Transform, Vector3>();
        _originRotations = new Dictionary<Transform, Quaternion>();

        if (_locators != null)
        {
            foreach (var entry in _locators)
            {
                if (entry != null && entry.Locator != null && !_locatorMap.ContainsKey(entry.Type))
                {
                    Register(entry.Type, entry.Locator);
                }
            }
        }

        foreach (Transform child in GetComponentsInChildren<Transform>(true))
        {
            eLocatorType type;
            if (child != transform && Enum.TryParse(child.name, out type) && !_locatorMap.ContainsKey(type))
            {
                Register(type, child);
            }
        }
    }

    private void Register(eLocatorType type, Transform locator)
    {
        _locatorMap[type] = locator;
        if (!_originPositions.ContainsKey(locator))
        {
            _originPositions[locator] = locator.localPosition;
            _originRotations[locator] = locator.localRotation;
        }
    }

    public Transform GetLocator(eLocatorType type)
    {
        BuildMap();

        Transform locator;
        if (_locatorMap.TryGetValue(type, out locator) && locator != null)
        {
            return locator;
        }

        locator = new GameObject(type.ToString()).transform;
        locator.SetParent(transform, false);
        Register(type, locator);
        return locator;
    }

    /// <summary>
    /// The regular-attack A slot in front of a B slot (B_1 to A_1, ...); POSITION_A for any other origin.
    /// </summary>
    public Transform TryGetRegularALocator(Transform origin)
    {
        if (origin != null)
        {
            if (origin == GetLocator(eLocatorType.B_1))
            {
                return GetLocator(eLocatorType.A_1);
            }
            if (origin == GetLocator(eLocatorType.B_2))
            {
                return GetLocator(eLocatorType.A_2);
            }
            if (origin == GetLocator(eLocatorType.B_3))
            {
                return GetLocator(eLocatorType.A_3);
            }
        }
        return GetLocator(eLocatorType.POSITION_A);
    }

    /// <summary>
    /// True when the transform is one of the crowd slots CROWD_C1 to CROWD_C9.
    /// </summary>
    public bool CheckIsCrowdCLocator(Transform target)
    {
        if (target == null)
        {
            return false;
        }

        BuildMap();
        foreach (var pair in _locatorMap)
        {
            if (pair.Key >= eLocatorType.CROWD_C1 && pair.Key <= eLocatorType.CROWD_C9 && pair.Value == target)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Puts every locator back at the pose it had when first found.
    /// </summary>
    public void ResetOrigin()
    {
        BuildMap();
        foreach (var locator in _locatorMap.Values)
        {
            if (locator == null)
            {
                continue;
            }
            locator.DOKill();
            locator.localPosition = _originPositions[locator];
            locator.localRotation = _originRotations[locator];
        }
    }

    public void DoDraggingExecutionTween()
    {
        foreach (var type in DRAGGING_EXECUTION_LOCATORS)
        {
            Transform locator = GetLocator(type);
            locator.DOKill();
            locator.DOLocalMove(_originPositions[locator] + _draggingExecutionOffset, _draggingExecutionTweenDuration);
        }
    }

    public void ResetDraggingExecutionTween()
    {
        foreach (var type in DRAGGING_EXECUTION_LOCATORS)
        {
            Transform locator = GetLocator(type);
            locator.DOKill();
            locator.DOLocalMove(_originPositions[locator], _draggingExecutionTweenDuration);
        }
    }
}
