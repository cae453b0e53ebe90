using System.Collections.Generic;
using Ellerel.Action.CustomStructure;
using UnityEngine;

/// <summary>
/// Holds the player's counter actions that were delayed (SceneMenuMgr.DelayMultiWindup) instead of
/// run at the tap: each entry is who acts, on which enemy, and how. DequeueAndExecute runs the
/// oldest entry, DropAllActions forgets them all before a new round of wind-ups.
/// </summary>
public class ActionQueueManager : MonoBehaviour
{
    private class QueuedAction
    {
        public PlayerCtrlPhase4 Performer;
        public EnemyCtrlPhase4 Target;
        public eActionType Type;
    }

    private static ActionQueueManager ms_Instance;

    private readonly Queue<QueuedAction> _actions = new Queue<QueuedAction>();

    public static ActionQueueManager Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<ActionQueueManager>();
        }
        if (ms_Instance == null)
        {
            // Lives on the scene's manager object when there is one, so it goes with the scene.
            GameObject host = PrototypePhase4Manager.Instance != null
                ? PrototypePhase4Manager.Instance.gameObject
                : new GameObject("ActionQueueManager");
            ms_Instance = host.AddComponent<ActionQueueManager>();
        }
        return ms_Instance;
    }

    private void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    public void Enqueue(PlayerCtrlPhase4 performer, EnemyCtrlPhase4 target, eActionType type)
    {
        _actions.Enqueue(new QueuedAction { Performer = performer, Target = target, Type = type });
    }

    /// <summary>
    /// Runs the oldest queued action. An action whose performer or enemy is gone by now is
    /// dropped and the next one is tried, so one call runs at most one action.
    /// </summary>
    public void DequeueAndExecute()
    {
        while (_actions.Count > 0)
        {
            QueuedAction action = _actions.Dequeue();
            if (action.Performer == null || action.Target == null)
            {
                continue;
            }

            switch (action.Type)
            {
                case eActionType.MULTI_PARRY:
                    action.Performer.MultiThrowB(action.Target);
                    return;
                case eActionType.PARRY_IN_B:
                    action.Performer.ThrowB(action.Target);
                    return;
                default:
                    return;
            }
        }
    }

    public void DropAllActions()
    {
        _actions.Clear();
    }
}
