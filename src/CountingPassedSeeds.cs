using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the runner's tall hidden trigger box that follows the player (PlayerCtrlRunnerExt's
/// HideGoCollider). Every collectible seed that reaches the player's line passes through it, taken
/// or not; each one is counted once, by its reward, as passed in the runner stage's result record.
/// The result panel derives the missed seeds from that count.
/// </summary>
public class CountingPassedSeeds : MonoBehaviour
{
    private readonly HashSet<CollectibleSeed> _counted = new HashSet<CollectibleSeed>();

    private void OnDisable()
    {
        _counted.Clear();
    }

    private void OnTriggerEnter(Collider other)
    {
        CollectibleSeed seed = other.GetComponentInParent<CollectibleSeed>();
        if (seed == null || !_counted.Add(seed))
        {
            return;
        }

        // Seeds destroyed since are no longer needed to guard against a second count.
        _counted.RemoveWhere(s => s == null);

        RunnerExtendManager manager = RunnerExtendManager.Get();
        if (manager.IsActive)
        {
            manager.ResultRecord.SeedPassed += seed.RewardCount;
        }
    }
}
