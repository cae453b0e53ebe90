using UnityEngine;

/// <summary>
/// An enemy of the battle ring prototype. Enemies wait at their place around the ring; one that
/// is promoted raises its animator's "Attack" flag, walks in, and on reaching the attack position
/// (animation event) becomes the ring's current attacker. ResetPosition sends it back to its place.
/// </summary>
public class EnemyManager_br : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    private bool _hasHomePosition;
    private Vector3 _homePosition;
    private Quaternion _homeRotation;

    public Animator Animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponentInChildren<Animator>();
            }
            return _animator;
        }
    }

    private void Awake()
    {
        RecordHomePosition();
    }

    private void RecordHomePosition()
    {
        if (_hasHomePosition)
        {
            return;
        }
        _hasHomePosition = true;
        _homePosition = transform.position;
        _homeRotation = transform.rotation;
    }

    /// <summary>
    /// Back to the place the enemy started from.
    /// </summary>
    public void ResetPosition()
    {
        RecordHomePosition();
        transform.position = _homePosition;
        transform.rotation = _homeRotation;
    }

    public void PromoteAttack()
    {
        Animator.SetBool(HashIDs.AttackTag, true);
    }

    public void StopPromoteAttack()
    {
        Animator.SetBool(HashIDs.AttackTag, false);
    }

    /// <summary>
    /// Reached the attack position: this enemy is now the one fighting.
    /// </summary>
    public void StandAtAttackPosition()
    {
        Animator.SetBool(HashIDs.IsInCombat, true);
        PrototypeBattleRingLevelManager.SetCurrentAttackEnemy(this);
    }
}
