/*
 * Shows one of two bottle meshes, intact or broken, on an animated prop and passes visibility back
 * and forth with the owner's hand equipment. ActiveCompleteBottle and ActiveBroeknBottle pick the
 * current mesh and record which one should be visible. DeactiveBottleMesh hides both while saving
 * that choice, and ActiveBottleMesh restores it. BottleDeadShow blinks the current mesh through
 * two timer callbacks that call each other until it is hidden. OnDestroy passes this object to
 * Timer.Unregister, the same key the blink callbacks are registered with.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.Assertions;
using Ellerel.Parameter.CustomStructure;

public class BottleWeaponCtrl : BaseCharacterCtrl
{
    [SerializeField] private MeshFilter _completeBottleMesh = null;
    [SerializeField] private MeshRenderer _completeBottleRenderer = null;
    [SerializeField] private MeshFilter _brokenBottleMesh = null;
    [SerializeField] private MeshRenderer _brokenBottleRenderer = null;
    /// <summary>
    /// These flags say which mesh should come back on the next ActiveBottleMesh; they are written
    /// by DeactiveBottleMesh and by the two Active...Bottle methods.
    /// </summary>
    bool _completeBottleEnable = false;
    bool _brokenBottleEnable = false;
    EnemyCtrlPhase4 _owner = null;
    /// <summary>
    /// Set only by ActiveCompleteBottle or ActiveBroeknBottle, so BottleDeadShow needs one of them
    /// to have been called first.
    /// </summary>
    MeshFilter _currentBottle;

    [Header("---Animator Trigger Names---")]
    [SerializeField] string _onIntroTriggerParam = "OnIntro";
    [SerializeField] string _onFailTriggerParam = "OnFail";
    [SerializeField] string _onSussceeLvl1TriggerParam = "OnSussceeLvl1";

    //=====================================================================================

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start() { base.Start(); }
    protected override void OnDestroy() { base.OnDestroy(); Timer.Unregister(this); }

    //==========================================================================================

    public void SetOwner(EnemyCtrlPhase4 enemy) { _owner = enemy; }

    public void ActiveBottleMesh() {
        // The saved flag is ORed with the live state, so a mesh that is visible now stays visible
        // even if its saved flag is false.
        bool complete = _completeBottleMesh.gameObject.activeSelf || _completeBottleEnable; 
        bool broken = _brokenBottleMesh.gameObject.activeSelf || _brokenBottleEnable ; 
        _completeBottleMesh.gameObject.SetActive(complete); 
        _brokenBottleMesh.gameObject.SetActive(broken); 
    }
    public void DeactiveBottleMesh() {        
        // Save what is visible before hiding, so a later ActiveBottleMesh can bring it back.
        _completeBottleEnable = _completeBottleMesh.gameObject.activeSelf ; 
        _brokenBottleEnable = _brokenBottleMesh.gameObject.activeSelf ; 
        _completeBottleMesh.gameObject.SetActive(false); 
        _brokenBottleMesh.gameObject.SetActive(false); 
    }

    public void DeactiveOwnerHandEquipments() { 
        if(_owner != null) {
            _owner.GetEquipments().HandWeapons.DeactiaveAllEquipments();
        }
    }

    public void ActiveOwnerOwnerHandEquipments() {
        _completeBottleMesh.gameObject.SetActive(false); 
        _brokenBottleMesh.gameObject.SetActive(false); 
        if(_owner != null) {
            _owner.GetEquipments().HandWeapons.ActiveCurrentEquipment();
        }
    }

    public void SetMeshMaterial(string completeBottleName, string brokenBottleName) {
        MeshMaterialPair description = WeaponModelDescription.Get().GetDetailsByName(completeBottleName);
        _completeBottleMesh.sharedMesh = description.Mesh;
        // Each renderer gets its own copy of the looked-up material, so changes to it do not reach
        // the shared asset.
        _completeBottleRenderer.material = new Material(description.Material);

        description = WeaponModelDescription.Get().GetDetailsByName(brokenBottleName);
        _brokenBottleMesh.sharedMesh = description.Mesh;
        _brokenBottleRenderer.material = new Material(description.Material);
    }

    public void PlayIntro() {
        _animator.SetBool(_onIntroTriggerParam, true);
    }
    public void PlayFail() {
        ActiveCompleteBottle();
        // ActiveCompleteBottle sets the intact flag first, so hiding here leaves the intact bottle
        // as the one ActiveBottleMesh restores.
        DeactiveBottleMesh();
        _animator.SetBool(_onFailTriggerParam, true);
    }
    public void PlaySuccessLvl1() {
        _animator.SetBool(_onSussceeLvl1TriggerParam, true);
    }

    public void ActiveCompleteBottle() {
        _currentBottle = _completeBottleMesh;
        _completeBottleMesh.gameObject.SetActive(true); 
        _brokenBottleMesh.gameObject.SetActive(false); 
        _completeBottleEnable = true ; 
        _brokenBottleEnable = false ;
    }
    public void ActiveBroeknBottle() {
        _currentBottle = _brokenBottleMesh;
        _completeBottleMesh.gameObject.SetActive(false); 
        _brokenBottleMesh.gameObject.SetActive(true); 
        _completeBottleEnable = false ; 
        _brokenBottleEnable = true ;
    }


    public void BottleDeadShow() {
        DoBottleDeadShow(0.3f, 5);
    }

    void DoBottleDeadShow(float duration, int times) {
        _currentBottle.gameObject.SetActive(! _currentBottle.gameObject.activeSelf);

        // Each round divides the wait by 1.5, with a floor of 0.05s. Starting from 0.3, the waits
        // run 0.2, 0.133, 0.089 and 0.059.
        duration = Mathf.Clamp(duration / 1.5f, 0.05f, 10f);    
        times--;

        // Starting from 5, the fifth call reaches zero, so the mesh blinks four times and is then
        // hidden whatever its state.
        if(times <= 0) { _currentBottle.gameObject.SetActive(false); return; }

        // Phase 2 toggles the mesh again after 0.05s, then waits the shortened duration before the
        // next round.
        Timer.Register(this, 0.05f, () => { DoBottleDeadShowPhase2(duration, times); } );
    }
    void DoBottleDeadShowPhase2(float duration, int times) {
        _currentBottle.gameObject.SetActive(! _currentBottle.gameObject.activeSelf); 
        Timer.Register(this, duration, () => { DoBottleDeadShow(duration, times); } );
    }

    
}
