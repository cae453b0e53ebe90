/*
 * Shows a marker above enemies' heads through static calls on the single scene instance. Register
 * either reactivates an enemy's existing marker or instantiates one from a Resources prefab under
 * _root, aims its UGUIFollowObj at the enemy's "Head" rig transform and offsets it by enemy size.
 * UnRegister only hides the marker. Every entry point returns early when no instance exists. While
 * DISABLE_EXCLAMATION_MARK is true, Register and UnRegister return before touching anything.
 * DisableRegister and EnableRegister gate Register alone, so hiding still works while registration
 * is locked.
 */
using Ellerel.UI.CustomStructure;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mark an exclamation mark type Lock-On graphic indicator above the def enemy.
/// </summary>
public class UITelegraph : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy; every static method checks it for null first, so
    /// calls made before Awake or after destruction do nothing.
    /// </summary>
    public static UITelegraph ms_Instance;
    #endregion

    #region Constant
    /// <summary>
    /// Loaded with Resources.Load each time an enemy without an entry is registered; the prefab
    /// needs a UGUIFollowObj component.
    /// </summary>
    private const string TELEGRAPH_PATH = "Prefab/UIExclamationMark";
    #endregion

    #region Serialize Field
    [SerializeField]
    private Transform _root;

    /// <summary>
    /// Holds the per-size screen offsets written to the follower; enemy types other than SMALL,
    /// MEDIUM and LARGE get a zero offset.
    /// </summary>
    [SerializeField]
    private TelegraphPositionOffset _offSetData;
    #endregion

    /// <summary>
    /// While true, Register and UnRegister return right after the instance check, so no marker is
    /// created or hidden.
    /// </summary>
    static bool DISABLE_EXCLAMATION_MARK = true;

    #region Private Variable
    /// <summary>
    /// The enemy will be cached into this dictionary while they need to be mark.
    /// </summary>
    private IDictionary<EnemyCtrlPhase4, GameObject> _registers;

    /// <summary>
    /// Set by DisableRegister and cleared by EnableRegister; only Register checks it.
    /// </summary>
    private bool _registerLock;
    #endregion
    private void Awake()
    {
        ms_Instance = this;

        // Entries are never removed: UnRegister deactivates the marker but leaves it keyed here
        // for a later Register to reuse.
        this._registers = new Dictionary<EnemyCtrlPhase4, GameObject>();
    }

    private void OnDestroy()
    {
        ms_Instance = null;
    }

    public static void DisableRegister()
    {
        if (ms_Instance == null)
        {
            return;
        }

        ms_Instance._registerLock = true;
    }

    public static void EnableRegister()
    {
        if (ms_Instance == null)
        {
            return;
        }

        ms_Instance._registerLock = false;
    }

    /// <summary>
    /// Register the given EnemyCtrlPhase4 into the UITelegraph.
    /// After register enemy here, the UGUIFollowObj will attach to the enemy's head.
    /// </summary>
    /// <param name="enemy">An instance of EnemyCtrlPhase4</param>
    public static void Register(EnemyCtrlPhase4 enemy)
    {
        if (ms_Instance == null)
        {
            return;
        }
        if (DISABLE_EXCLAMATION_MARK)
        {
            return;
        }
        if (ms_Instance._registerLock)
        {
            return;
        }
        // A known enemy reuses its marker instead of loading another prefab; the offset is
        // recomputed from the enemy's current EnemyType.
        if (ms_Instance._registers.ContainsKey(enemy))
        {
            // Chained ternaries pick the offset: a MEDIUM enemy gets zero on the first line,
            // MediumOffset on the second, and keeps it on the third.
            var offSet = enemy.EnemyType == eEnemyType.SMALL ? ms_Instance._offSetData.SmallOffset : Vector2.zero;
            offSet = enemy.EnemyType == eEnemyType.MEDIUM ? ms_Instance._offSetData.MediumOffset : offSet;
            offSet = enemy.EnemyType == eEnemyType.LARGE ? ms_Instance._offSetData.LargeOffset : offSet;

            UGUIFollowObj followObj = ms_Instance._registers[enemy].GetComponent<UGUIFollowObj>();
            followObj.offset_X = offSet.x;
            followObj.offset_Y = offSet.y;

            // Runs the follower's update immediately after its offsets change and before the
            // marker is shown.
            followObj.Update();

            ms_Instance._registers[enemy].SetActive(true);
        }
        else
        {
            GameObject prefab = Resources.Load<GameObject>(TELEGRAPH_PATH);
            GameObject copy = GameObject.Instantiate(prefab);

            // SetParent with one argument keeps the marker's world position while moving it under
            // _root.
            copy.transform.SetParent(ms_Instance._root);

            var offSet = enemy.EnemyType == eEnemyType.SMALL ? ms_Instance._offSetData.SmallOffset : Vector2.zero;
            offSet = enemy.EnemyType == eEnemyType.MEDIUM ? ms_Instance._offSetData.MediumOffset : offSet;
            offSet = enemy.EnemyType == eEnemyType.LARGE ? ms_Instance._offSetData.LargeOffset : offSet;

            // The enemy's rig must contain a transform named "Head"; the next lines use it without
            // a null check.
            Transform headTargetTransform = enemy.RigDictionary.FindRigTransformByName("Head");
            UGUIFollowObj followObject = copy.GetComponent<UGUIFollowObj>();
            followObject.SetFollowObj(headTargetTransform.gameObject);
            followObject.offset_X = offSet.x;
            followObject.offset_Y = offSet.y;
            followObject.IsFollowing = true;

            followObject.Update();

            copy.SetActive(true);

            // Stored only after setup, keyed by enemy, so the next Register for this enemy takes
            // the reuse branch.
            ms_Instance._registers[enemy] = copy;
        }
    }

    /// <summary>
    /// Unregister the given EnemyCtrlPhase4 from the UITelegraph.
    /// If the parameter is null, this mehtod will use the PrototypePhase4Manager.Instance.CurrentTargetEnemy instead.
    /// If the CurrentTargetEnemy is null, this method will do nothing.
    /// </summary>
    /// <param name="enemy">An instance of EnemyCtrlPhase4</param>
    public static void UnRegister(EnemyCtrlPhase4 enemy = null)
    {
        if (ms_Instance == null)
        {
            return;
        }
        if (DISABLE_EXCLAMATION_MARK)
        {
            return;
        }       

        // With no argument and no current target there is nothing to hide.
        if ((enemy == null) && (PrototypePhase4Manager.Instance.CurrentTargetEnemy == null))
        {
            return;
        }

        if (enemy == null)
        {
            enemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
        }

        // An enemy that was never registered, or that was passed in while registration was locked,
        // has no marker, so nothing happens.
        if (ms_Instance._registers.ContainsKey(enemy) == false)
        {
            return;
        }

        // Only hides the marker; the GameObject stays in _registers for Register to reactivate.
        ms_Instance._registers[enemy].SetActive(false);
    }

    /// <summary>
    /// Returns null when no instance is alive.
    /// </summary>
    public static UITelegraph Get()
    {
        return ms_Instance;
    }
}

namespace Ellerel.UI.CustomStructure
{
    /// <summary>
    /// Serializable so the three per-size offsets can be set on UITelegraph in the Inspector; each
    /// defaults to zero and is read-only from code.
    /// </summary>
    [System.Serializable]
    internal class TelegraphPositionOffset
    {
        #region Serialize Field
        [SerializeField]
        private Vector2 smallOffset = Vector2.zero;

        [SerializeField]
        private Vector2 mediumOffset = Vector2.zero;

        [SerializeField]
        private Vector2 largeOffset = Vector2.zero;
        #endregion

        #region Property
        public Vector2 SmallOffset => smallOffset;

        public Vector2 MediumOffset => mediumOffset;

        public Vector2 LargeOffset => largeOffset;
        #endregion
    }
}
