/*
 * Scene singleton that holds six serialized Transforms marking positions for a boss phase, exposed
 * through read-only properties. Awake registers the instance and OnDestroy clears it. Get returns
 * the registered one or, if none is set yet, searches the loaded scene with FindObjectOfType,
 * which returns null when no such component exists.
 */
using UnityEngine;

public class Boss02Phase03Locators : MonoBehaviour
{
    static Boss02Phase03Locators ms_Instance;
    
    #region Private Variables

    [SerializeField]
    Transform _pimmLocator;
    [SerializeField]
    Transform _cameraLocator;
    [SerializeField]
    Transform _marloLocator;
    [SerializeField]
    Transform _enemyCarLocator;
    [SerializeField]
    Transform _miniBossLocator;
    [SerializeField]
    Transform _CurveWorldCenterLocator;
    #endregion

    void Awake()
    {
        ms_Instance = this;
    }

    void OnDestroy()
    {
        ms_Instance = null;
    }

    /// <summary>
    /// Lets callers reach the locators even before this object's Awake has run.
    /// </summary>
    public static Boss02Phase03Locators Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<Boss02Phase03Locators>();
        }

        return ms_Instance;
    }

    #region Public Propeties
    
    public Transform PimmLocator { get { return _pimmLocator; } }
    public Transform MarloLocator { get { return _marloLocator; } }
    public Transform CameraLocator { get { return _cameraLocator; } }
    public Transform MiniBossLocator { get { return _miniBossLocator; } }
    public Transform EnemyCarLocator { get { return _enemyCarLocator; } }
    public Transform CurveWorldCenterLocator { get { return _CurveWorldCenterLocator; } }

    #endregion
}
