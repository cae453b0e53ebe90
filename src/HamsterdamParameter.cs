/*
 * Scene singleton giving access to the parameter and item settings assets. The first instance to
 * run Awake claims it, and Instance falls back to FindObjectOfType. Any instance's OnDestroy
 * clears it.
 */
using UnityEngine;

public class HamsterdamParameter : MonoBehaviour
{
    private static HamsterdamParameter ms_Instance;

    public ParameterDescription UsingParam;

    public ItemDataSetting UsingItemDataSetting;

    void Awake()
    {
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
    }

	// Use this for initialization
	void Start () {
	
	}

    void OnDestroy()
    {
        ms_Instance = null;
    }

    public EnemyParam GetEnemyParam(eEnemyType type)
    {
        switch(type)
        {
            // Any type other than MEDIUM or LARGE gets the small-enemy parameters.
            default:
            case eEnemyType.SMALL:
                return UsingParam.SMLParam;
            case eEnemyType.MEDIUM:
                return UsingParam.MEDParam;
            case eEnemyType.LARGE:
                return UsingParam.LRGParam;
        }    
    }

    public static HamsterdamParameter Instance
    {
        get
        {
            if (ms_Instance == null)
            {
                ms_Instance = GameObject.FindObjectOfType<HamsterdamParameter>();
            }
            return ms_Instance;
        }
    }

}
