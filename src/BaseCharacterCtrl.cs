/*
 * Base MonoBehaviour for characters that wraps an Animator and answers state questions on layer 0
 * by comparing full-path hashes registered under enum keys. Subclasses override the empty
 * lifecycle hooks. A hash must be registered with SetAnimStateHashId before IsInAnimationState or
 * IsNextInAnimationState can return true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Ellerel.Animation.CustomStructure;


public class BaseCharacterCtrl : MonoBehaviour
{
    [SerializeField]
    protected Animator _animator;

    /// <summary>
    /// Maps each state kind to an Animator fullPathHash. Setting a key again overwrites it, and a
    /// query on an absent key returns false instead of throwing.
    /// </summary>
    protected IDictionary<eAnimationStateHashType, int> _animHashIdMap = new Dictionary<eAnimationStateHashType, int>();


    protected virtual void Awake()
    {
    }
    protected virtual void Start()
    {
    }
    protected virtual void OnDestroy()
    {

    }
    protected virtual void OnEnable()
    {
    }
    protected virtual void OnDisable()
    {
    }
    protected virtual void FixedUpdate()
    {

    }
    protected virtual void Update()
    {
    }
    protected virtual void LateUpdate()
    {
    }


    /// <summary>
    /// 不管什麼state 只要在transition中都會回傳true
    /// </summary>
    public bool IsInAnimationTransition()
    {
        return _animator.IsInTransition(0);
    }

    /// <summary>
    /// 是否有curr state (non transition state)的 animaion state hash
    /// </summary>
    public bool HasAnimStateHashId( eAnimationStateHashType type )
    {
        return _animHashIdMap.ContainsKey(type);
    }

    /// <summary>
    /// 設定curr state (non transition state)的 animaion state hash
    /// </summary>
    public void SetAnimStateHashId(eAnimationStateHashType type, int id)
    {
        _animHashIdMap[type] = id;
    }

    /// <summary>
    /// 當前是否為所給的animation state (fullPathHash)
    /// </summary>
    public bool IsInAnimationState(eAnimationStateHashType type)
    {
        if (!HasAnimStateHashId(type)) return false;
        int stateLongNameHash = _animHashIdMap[type];
        return _animator.GetCurrentAnimatorStateInfo(0).fullPathHash == stateLongNameHash;
    }

    /// <summary>
    /// 是否將要進入此animation state (fullPathHash)
    /// </summary>
    public bool IsNextInAnimationState(eAnimationStateHashType type)
    {
        if (!HasAnimStateHashId(type)) return false;

        int stateLongNameHash = _animHashIdMap[type];
        // The next-state info is only compared while a transition runs, so outside a transition
        // this returns false even when the hash matches the current state.
        if (!_animator.IsInTransition(0)) return false;
        return _animator.GetNextAnimatorStateInfo(0).fullPathHash == stateLongNameHash;
    }

}
