/*
 * Builds a ring of evenly spaced slots with one rope each, fills the slots in order with citizen
 * objects, and drives the scaffold, rope, runner and camera animators through lowering, detaching
 * and push-away. Initial must run first because it creates the slot, citizen and rope lists that
 * every other method reads. The _settleDown flag lets the lowering trigger fire once. The _detach
 * flag blocks repeat detach triggers until ScaffoldPushAway clears it. The UI counter text is
 * rewritten as citizens arrive.
 */
using System.Collections.Generic;
using Ellerel.Character.CustomStructure;
using Ellerel.CustomCamera;
using UnityEngine;
using UnityEngine.UI;
using Ellerel.Parameter.CustomStructure;

/// <summary> 施工架管理器 </summary>
public class ScaffoldObjectManager : MonoBehaviour
{

    #region Serializable Fields

    /// <summary> 施工架本體 </summary>
    [SerializeField]
    private Transform _root = null;

    /// <summary> 繩索的 prefab </summary>
    [SerializeField]
    private GameObject _ropePrefab = null;

    /// <summary> 施工架的 animator </summary>
    [SerializeField]
    private Animator _animator = null;

    /// <summary> 放所有 slots 的 parent </summary>
    [SerializeField]
    private Transform _slotsRoot = null;

    /// <summary> 所有繩索的父物件 </summary>
    [SerializeField]
    private Transform _animatorRoot = null;

    /// <summary> 遮擋物 </summary>
    [SerializeField]
    private Renderer[] _meshes = null;
    #endregion

    #region Fields

    /// <summary> 使用中的參數 </summary>
    private ThirdBossFightPhase2Structure _usingParam = null;

    /// <summary> 所有繩索的 animator </summary>
    private IList<Animator> _ropeAnimators = null;

    /// <summary> 所有提升的人 </summary>
    private IList<Boss003Phase002CitizenCtrl> _citizens = null;

    /// <summary> 所有的 slot </summary>
    private IList<Transform> _slots = null;

    /// <summary> 是否正在降下來 </summary>
    private bool _settleDown = false;

    /// <summary> 是否正在脫離 </summary>
    private bool _detach = false;

    #endregion

    #region Public Methods

    /// <summary>
    /// Reads the scaffold parameters, so HamsterdamParameter must already hold a parameter set;
    /// each call builds a new set of slots and ropes under _slotsRoot and replaces all three lists.
    /// </summary>
    public void Initial()
    {

        _usingParam = HamsterdamParameter.Instance.UsingParam.ThirdBossFightPhase2Parameter;

        // generate all slots and rope
        _slots = new List<Transform>();

        // 決定有幾個繩索並加入列表
        int count = Mathf.Clamp(_usingParam.CitizenAmountOnScaffold, 1, 24);

        // 平均分的 slot 間隔與旋轉量
        float step = 360.0f / count;
        // The count is clamped to 1..24 so the division cannot hit zero. For example, 8 citizens
        // give a 45° step and slot i faces 45·i degrees around Y; the added 360 leaves that
        // orientation unchanged.
        float currentRotation = 0.0f;

        // 生成空物件 slots
        for (int i = 0; i < count; i++)
        {

            // "{00}" is format index 0 with no padding, so the names come out as Slots_0, Slots_1,
            // and so on.
            GameObject currentSlot = new GameObject(string.Format("Slots_{00}", i));
            currentSlot.transform.SetParent(_slotsRoot);

            // 帶入旋轉量
            currentSlot.transform.localRotation = Quaternion.Euler(0.0f, currentRotation + 360.0f, 0.0f);
            currentSlot.transform.localPosition = Vector3.zero;

            // 生成 RootNode
            GameObject currentSlotRootNode = new GameObject(string.Format("Root"));
            currentSlotRootNode.SetGameObjectIcon(HamsterdamExtensions.eEditorGameObjectIcon.LABEL, 4);

            currentSlotRootNode.transform.SetParent(currentSlot.transform);
            currentSlotRootNode.transform.localRotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);

            // The Root node sits 30 units out along the slot's local X axis, so every slot's
            // contents land on a circle of radius 30 around _slotsRoot at that slot's angle.
            currentSlotRootNode.transform.localPosition = new Vector3(-30.0f, 0.0f, 0.0f);

            _slots.Add(currentSlotRootNode.transform);

            currentRotation += step;
        }

        // generate all citizens and ropes
        _citizens = new List<Boss003Phase002CitizenCtrl>();

        // generate all animators
        _ropeAnimators = new List<Animator>();

        // 生成繩索 prefab
        for (int i = 0; i < _slots.Count; i++)
        {

            // One rope per slot, spawned inactive at the slot's Root so it starts at the matching
            // ring position.
            GameObject ropeObj = Instantiate(_ropePrefab);
            ropeObj.SetActive(false);
            ropeObj.transform.SetParent(_slots[i].transform);
            ropeObj.transform.localPosition = Vector3.zero;

            // The list keeps slot order; TryDetach and ScaffoldPushAway trigger every entry in it.
            _ropeAnimators.Add(ropeObj.GetComponent<Animator>());
        }

        // 等到 1 秒後同步把所有的繩索移到 _animatorRoot 底下
        this.SetDelayCall(1.0f, delegate ()
        {
            // SetParent keeps the world pose by default, so each rope stays where it was placed
            // while moving under _animatorRoot.
            foreach (Animator ropeAnimator in _ropeAnimators)
            {
                ropeAnimator.gameObject.transform.SetParent(_animatorRoot);
            }
        });

        // The citizen list is still empty here, so this shows "0/N", e.g. "0/8".
        var countText = UICageKeyCount.Get().RtRoot.GetComponentInChildren<Text>();
        countText.text = _citizens.Count + "/" + _slots.Count;
    }

    public void TryAddCitizen(Boss003Phase002CitizenCtrl citizen)
    {

        // 放置人士
        if (_citizens.Count >= _slots.Count)
        {
            // Once every slot holds a citizen, further arrivals are destroyed instead of placed.
            Destroy(citizen.gameObject);
            return;
        }

        // put the citizen into the new slot
        int slotId = _citizens.Count;
        // Slots fill in order: the index is the count before adding, so the first citizen goes to
        // slot 0, the second to slot 1.
        citizen.transform.SetParent(_slots[slotId].transform);
        // Resets the local transform so the citizen sits exactly on the slot's Root whatever its
        // previous parent was.
        citizen.transform.localScale = Vector3.one;
        citizen.transform.localRotation = Quaternion.identity;
        citizen.transform.localPosition = Vector3.zero;

        _citizens.Add(citizen);

        // Called on every add, but the _settleDown guard means only the first citizen actually
        // starts the lowering.
        TryLoweringScaffold();

        var countText = UICageKeyCount.Get().RtRoot.GetComponentInChildren<Text>();
        countText.text = _citizens.Count + "/" + _slots.Count;
    }

    /// <summary> 開始下降 </summary>
    public void TryLoweringScaffold()
    {

        // Nothing in this class clears _settleDown, so the DoNext / GenericType 1 lowering fires
        // once per instance.
        if (_settleDown)
        {
            return;
        }

        _settleDown = true;
        _animator.SetTrigger(HashIDs.DoNext);
        _animator.SetInteger(HashIDs.GenericType, 1);
    }

    public bool IsFull()
    {
        // When full, the counter text is replaced by "0/N" before true is returned.
        if (_citizens.Count >= _slots.Count)
        {
            var countText = UICageKeyCount.Get().RtRoot.GetComponentInChildren<Text>();
            countText.text = "0/" + _slots.Count;
        }
        return (_citizens.Count >= _slots.Count);
    }

    public void TryDetach()
    {

        // Keeps the DoDetach triggers from being sent again until ScaffoldPushAway clears _detach.
        if (_detach)
        {
            return;
        }

        _detach = true;
        _animator.SetTrigger("DoDetach");

        // Scaffold, runner, camera and every rope receive DoDetach in the same call so their
        // animations start together.
        Boss003RunnerPhaseCtrl.Get().Animator.SetTrigger("DoDetach");
        CameraCtrl.Get().Animator.SetTrigger("DoDetach");

        foreach (Animator animator in _ropeAnimators)
        {
            animator.SetTrigger("DoDetach");
        }
    }

    public void ScaffoldPushAway()
    {

        // 單純不顯示但資料還是要在讓玩家特效跟物理作用
        _citizens.Clear();
        // Clearing _detach lets TryDetach fire again. The cleared list makes the next
        // TryAddCitizen start back at slot 0, while the citizen objects stay under their slots.
        _detach = false;
        Animator.SetInteger(HashIDs.GenericType, 0);

        Animator.SetTrigger("DoScaffoldPushAway");
        // After 2 seconds the scaffold gets DoNext with GenericType 1 again, and player
        // invincibility is turned off on both controllers.
        this.SetDelayCall(2.0f, delegate ()
        {

            _animator.SetTrigger(HashIDs.DoNext);
            _animator.SetInteger(HashIDs.GenericType, 1);

            // 關閉玩家無敵
            PlayerCtrlRunnerExt playerCtrlRunner =
                PlayerCtrlPhase4.Instance.GetComponentInParent<PlayerCtrlRunnerExt>();

            PlayerCtrlPhase4.Instance.DisableInvincible();
            playerCtrlRunner.DisableInvincible();

        }
        );

        // Ropes receive the same push-away trigger as the scaffold.
        foreach (Animator animator in _ropeAnimators)
        {
            animator.SetTrigger("DoScaffoldPushAway");
        }
    }

    public void DoSyncJump()
    {

        // 啟動玩家無敵
        PlayerCtrlRunnerExt playerCtrlRunner =
            PlayerCtrlPhase4.Instance.GetComponentInParent<PlayerCtrlRunnerExt>();

        PlayerCtrlPhase4.Instance.DisableInvincible();
        playerCtrlRunner.EnableInvincible();

        // 同步彈跳
        foreach (Boss003Phase002CitizenCtrl citizen in _citizens)
        {
            // Each citizen in the list gets Jump in the same call; after ScaffoldPushAway the list
            // is empty, so none jump.
            citizen.Animator.SetTrigger(HashIDs.Jump);
        }
    }

    public void HideScaffoldMeshes()
    {

        // Only the renderers are disabled, so the objects stay active; ShowScaffoldMeshes turns
        // them back on.
        foreach (Renderer i in _meshes)
        {
            i.enabled = false;
        }
    }

    public void ShowScaffoldMeshes()
    {

        foreach (Renderer i in _meshes)
        {
            i.enabled = true;
        }
    }

    #endregion

    #region Local Methods

    /// <summary> 肯定已經正在脫離了 </summary>
    public bool IsDetaching
    {

        get
        {
            return _detach;
        }
    }

    /// <summary> 動畫狀態機 </summary>
    public Animator Animator
    {

        get
        {
            return _animator;
        }
    }

    #endregion
}
