/*
 * Component that exposes a runner enemy's trigger colliders and attack point through two
 * inspector-filled serializable groups, read-only.
 */
using UnityEngine;

using Ellerel.Character.CustomStructure;

public class RunnerEnemyInfoObjects : MonoBehaviour
{
    [SerializeField] private RunnerEnemyTriggerInfos _triggerInfos;
    
    [SerializeField] private RunnerEnemyTransformInfos _transformInfos;

    public RunnerEnemyTriggerInfos TriggerInfos
    {
        get { return _triggerInfos; }
    }

    public RunnerEnemyTransformInfos TransformInfos
    {
        get { return _transformInfos; }
    }
}
