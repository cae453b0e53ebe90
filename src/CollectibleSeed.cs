/*
 * Seed pickup. When a collider tagged Player enters the trigger, it can make the player do a
 * positive action, then flies to the UI seed counter's world position in 0.25 s. On arrival it
 * adds its reward, plays a plus-one sound and a small or large seed sound, and destroys itself.
 */
using Lean;
using UnityEngine;
using DG.Tweening;
using Manager;

public class CollectibleSeed : MonoBehaviour
{
  [SerializeField] private bool _playerDoPositiveAction;
  [SerializeField] private int _rewardCount = 1;

  public int RewardCount { get { return _rewardCount; } }

  private void OnTriggerEnter(Collider other)
  {
    // The audio description is read once here and captured by the tween's completion callback.
    FMODAudioDescription usingFMODDesc = FMODAudioManager.GetDefaultDesc();
    if (other.CompareTag("Player"))
    {
      if (_playerDoPositiveAction)
      {
        other.GetComponentInParent<PlayerCtrlRunnerExt>().DoPositiveAction();
      }
      Vector3 worldPos = UICollectedSeed.Get().GetWorldPosition();
      transform.DOMove(worldPos, 0.25f).SetEase(Ease.InOutBounce).OnComplete(() =>
      {
        UICollectedSeed.Get().Plus(_rewardCount);
        FMODAudioManager.Get().PlayOneShot(usingFMODDesc.GenericUserInterfaceFMODParams.GeneralPlusOneEvent);
        // Only a reward of exactly 1 counts as small; any other value, including 0, plays the
        // large seed sound.
        if (_rewardCount == 1)
        {
          FMODAudioManager.Get().PlayOneShot(usingFMODDesc.RunnerParams.CollectSmallSeedEvent);
        }
        else
        {
          FMODAudioManager.Get().PlayOneShot(usingFMODDesc.RunnerParams.CollectLargeSeedEvent);
        }
        Destroy(this.gameObject);
      });
    }
  }

  private void OnTriggerStay(Collider other)
  {

  }

  private void OnTriggerExit(Collider other)
  {

  }
}
