/*
 * Holds the citizen animators for a boss phase and fires their final crush trigger together. The
 * static instance is set only by Initial, so Get returns null until Initial runs. Destroy removes
 * the registered component and clears the reference.
 */
using UnityEngine;

public class Boss03Phase03Citizens : MonoBehaviour
{
    static Boss03Phase03Citizens ms_Instance;
    #region Private Variables
    
    [SerializeField] Animator[] _citizenAnimators;

    #endregion
    
    private bool _initialized = false;

    private void Awake()
    {
    }

    public void Initial()
    {
        if(_initialized)
        {
            return;
        }
        _initialized = true;
        ms_Instance = this;
    }

    public void Destroy()
    {
        if(ms_Instance != null)
        {
            Destroy(ms_Instance);
            ms_Instance = null;
        }
    }
    
    private void OnDestroy()
    {
        ms_Instance = null;
    }
    
    /// <summary>
    /// Fires the same trigger on every animator in the array.
    /// </summary>
    public void DoLastCrush()
    {
        foreach (var animator in _citizenAnimators)
        {
            animator.SetTrigger(HashIDs.DoLastCrush);
        }
    }

    public static Boss03Phase03Citizens Get()
    {
        return ms_Instance;
    }
}
