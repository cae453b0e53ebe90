/*
 * Component exposed through a static Instance and Get that disables itself in Awake; Activate and
 * Deactivate toggle its enabled flag, while Stop and Resume set a flag that Update checks first.
 */
using UnityEngine;

public class TransitionExtendManager : MonoBehaviour
{
    private static string MOVING_SCENE_NAME = "MovingScenes";
    
    public static TransitionExtendManager Instance;

    private bool _stopUpdate;
    
    private void Awake()
    {
        Instance = this;
        Initial();
        Deactivate();
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    private void Initial()
    {
    }

    public void Deactivate()
    {
        enabled = false;
    }

    public void RemoveAllScenes()
    {
        
    }

    public void Activate()
    {
        enabled = true;
    }

    void Update()
    {
        //停住時不做更新，直到 resume
        if (_stopUpdate)
        {
            return;
        }
    }


    public void Resume()
    {
        _stopUpdate = false;
    }
    
    public void Stop()
    {
        _stopUpdate = true;
    }

    /// <summary>
    /// Returns null until an instance of the component has run Awake.
    /// </summary>
    public static TransitionExtendManager Get()
    {
        return Instance;
    }
}
