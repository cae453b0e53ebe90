using UnityEngine;

/// <summary>
/// Owns the citizens standing on the world map (MapCitizenCtrl): it gives each one a random colour
/// preset and a random idle row of its blend tree when the map starts, and Change() picks new rows
/// (e.g. when the shop opens, so the crowd looks alive again).
/// </summary>
public class MapCitizensManager : MonoBehaviour
{
    private static MapCitizensManager ms_Instance;

    [SerializeField]
    private MapCitizenCtrl[] _citizens;

    /// <summary>
    /// How many rows the citizens' blend tree has; a row id is a whole number below it.
    /// </summary>
    [SerializeField]
    private int _blendTreeRowCount = 4;

    /// <summary>
    /// The manager of the map; a scene without one gets an empty one (no citizens to change).
    /// </summary>
    public static MapCitizensManager Instance
    {
        get
        {
            if (ms_Instance == null)
            {
                ms_Instance = FindObjectOfType<MapCitizensManager>();
            }
            if (ms_Instance == null)
            {
                ms_Instance = new GameObject("MapCitizensManager").AddComponent<MapCitizensManager>();
            }
            return ms_Instance;
        }
    }

    private void Awake()
    {
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
        if (_citizens == null || _citizens.Length == 0)
        {
            _citizens = GetComponentsInChildren<MapCitizenCtrl>(true);
        }
    }

    private void Start()
    {
        foreach (var citizen in _citizens)
        {
            if (citizen == null)
            {
                continue;
            }
            citizen.InitCitizenColor();
            citizen.InitCitizenAnimation(RandomRow());
        }
    }

    private void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    public void Change()
    {
        foreach (var citizen in _citizens)
        {
            if (citizen != null)
            {
                citizen.CitizenChange(RandomRow());
            }
        }
    }

    private float RandomRow()
    {
        return Random.Range(0, Mathf.Max(1, _blendTreeRowCount));
    }
}
