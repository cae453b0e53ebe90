/*
 * Drives a boss-fight citizen's Animator: Start calls DoReset, which waits until the Animator is
 * initialized, plays a one-shot hit effect on the rig when both the effect data and a
 * RigDictionary exist, then fires Reset and pushes the serialized type as both an int and a float
 * parameter. DoNext only fires the DoNext trigger.
 */
using Manager;
using UnityEngine;

public class BossFightCitizen : MonoBehaviour
{
  [SerializeField] private int _genericType;
  [SerializeField] private Animator _animator;
  [SerializeField] private HitEffectEventData _onAttachHitEffect;

  public void DoNext()
  {
    if (this._animator.isInitialized)
    {
      this._animator.SetTrigger(HashIDs.DoNext);
    }
  }
  public void DoReset()
  {
    // An inactive object ends the retry loop below, so no delayed calls pile up while it is
    // hidden.
    if (!this.gameObject.activeSelf)
    {
      return;
    }
    if (_animator.isInitialized)
    {
      RigDictionary rigDic = this.GetComponent<RigDictionary>();
      if (_onAttachHitEffect != null && rigDic != null)
      {
        HamsterdamEffects.Get().EnableOnceParticle(this._onAttachHitEffect, rigDic); // 演出
      }

      this._animator.SetTrigger(HashIDs.Reset);
      this._animator.SetInteger(HashIDs.GenericType, _genericType);
      this._animator.SetFloat(HashIDs.GenericFloatType, (float)_genericType);
    }
    else
    {
      // Retries every 0.01 s until the Animator reports initialized.
      this.SetDelayCall(0.01f, DoReset);
    }
  }

  private void Boss001_ResetAttachedCitizens(AnimationEvent e)
  {
    Boss001Ctrl.Get().HideAttachedCitizens();
  }

  void Start()
  {
    DoReset();
  }
}
