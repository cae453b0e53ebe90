/*
 * Scooter controller that finds its child Animator in Awake. It shows or hides the whole model by
 * switching the world joint's GameObject on or off. PlayerCtrlTransitionExt hides it after
 * spawning and drives its animator triggers.
 */
using UnityEngine;

public class ScooterCtrl : BaseCharacterCtrl
{
    [SerializeField] private Transform _worldJoint;

    #region MONO METHOD

    protected override void Awake()
    {
        base.Awake();
        _animator = GetComponentInChildren<Animator>();
    }
    
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    
    #endregion

    #region Getter Methods

    public Animator Animator
    {
        get { return _animator; }
    }
    
    #endregion

    public void ShowScooter()
    {
        // Toggling the joint object switches off everything beneath it, not only the renderer.
        _worldJoint.gameObject.SetActive(true);
    }

    public void HideScooter()
    {
        _worldJoint.gameObject.SetActive(false);
    }
}
