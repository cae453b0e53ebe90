/*
 * Controls one projectile thrower in three steps: DoThrowAnimation picks the projectile type and
 * triggers the throw animation, ShowProjectileOnHand shows the matching object in the hand, and
 * DoThrow spawns the projectile through BossFightManager at the hand's ground position. A citizen
 * projectile gets a random colour preset, which is applied to the held citizen's materials and
 * passed to the spawned citizen, so its hit on the boss reports that colour. Disable locks out
 * both throw steps until Enable is called.
 */
using Ellerel.Utility.CustomStructure;
using UnityEngine;
using Vectrosity;

public class Boss001ProjectileThrowerCtrl : BaseCharacterCtrl
{
  [SerializeField]
  protected GameObject _bombOnHand;
  
  [SerializeField]
  private GameObject _citizenOnHand;
  
  [SerializeField]
  private Renderer _citizenRenderer;

  protected bool _inThrowingAnimation;

  protected bool _lockBehaviour;

  /// <summary>
  /// Set by Initial and passed to DoThrowProjectileElement with each throw.
  /// </summary>
  protected int _index;

  protected ColorTwoValueAtttribute _citizenColorPreset;
  protected eBossProjectileType _throwType = eBossProjectileType.BOMB;

  public Animator Animator
  {
    get
    {
      return _animator;
    }
  }

  public bool IsInThrowingAnimation
  {
    get
    {
      return _inThrowingAnimation;
    }
  }

  public void Initial(int index)
  {
    _index = index;
    HideProjectileOnHand();
  }
  
  public void DoThrowAnimation(eBossProjectileType type)
  {
    if ( _lockBehaviour ) return;

    _throwType = type;
    _inThrowingAnimation = true;
    _animator.SetTrigger(HashIDs.DoThrow);

    // The preset can be null. In that case the held citizen keeps its current materials, and
    // DoThrow still passes the null preset on.
    if (_throwType != eBossProjectileType.BOMB)
    {
      _citizenColorPreset = RandomCitizenColorsDescription.Get().GetRandomPreset();

      if ( _citizenColorPreset != null )
      {
        _citizenRenderer.materials.ForEach( m =>
        {
          RandomCitizenColorsDescription.Get().SetCitizenMaterial(m, _citizenColorPreset);
        });
      }
    }
  }
  
  public virtual void DoThrow()
  {
    // Cleared before the lock check, so a throw event that arrives after Disable still ends the
    // animation flag.
    _inThrowingAnimation = false;
    if ( _lockBehaviour ) return;

    HideProjectileOnHand();
    
    var spawnPos = _bombOnHand.transform.position;
    // The spawn point is the hand's position dropped to y = 0.
    spawnPos.y = 0;
    var throwObject = BossFightManager.Get().DoThrowProjectileElement(_index, _throwType, spawnPos);
    // Only citizens receive the colour, the boss transform and the hit callback; both of those
    // come from virtual methods that subclasses may override.
    if (_throwType != eBossProjectileType.BOMB)
    {
      var throwCitizen = throwObject.GetComponent<BossFightProjectileCitizen>();
      if ( throwCitizen != null )
      {
        throwCitizen.SetColorPreset(_citizenColorPreset);
        throwCitizen.BossTransform = GetCitizenBossTransform();
        throwCitizen.HitBossCallback = CitizenHitBossCallback;
      }
    }
  }

  protected virtual Transform GetCitizenBossTransform()
  {
    return Boss001Ctrl.Get().transform;
  }
  protected virtual void CitizenHitBossCallback(BossFightProjectileCitizen citizen)
  {
    Boss001Ctrl.Get().DoGetHitByBomb(citizen.CitizenColorPreset);
  }

  public void HideProjectileOnHand()
  {
    _bombOnHand.SetActive(false);
    _citizenOnHand.SetActive(false);
  }
  
  public void ShowProjectileOnHand()
  {
    HideProjectileOnHand();
    if ( _throwType == eBossProjectileType.BOMB )
    {
      _bombOnHand.SetActive(true);
    }
    else
    {
      _citizenOnHand.SetActive(true);
    }
  }

  /// <summary>
  /// Locks both throw steps, sends the animator DoReset and clears any pending DoThrow trigger, so
  /// a queued throw cannot play once the thrower is enabled again.
  /// </summary>
  public void Disable()
  {
    _lockBehaviour = true;
    _inThrowingAnimation = false;
    _animator.SetTrigger(HashIDs.DoReset);
    _animator.ResetTrigger(HashIDs.DoThrow);
    HideProjectileOnHand();
  }
  
  public void Enable()
  {
    _lockBehaviour = false;
  }
}
