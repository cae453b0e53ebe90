/*
 * Base MonoBehaviour for a boss character controller: it holds a serialized Animator and an attack
 * flag that defaults to true, and its Initial, Break and SetIsAttackByBoss hooks are empty until a
 * subclass overrides them.
 */
using UnityEngine;

public class BaseBoss003Phase002CharacterCtrl : MonoBehaviour
{
    [SerializeField]
    protected Animator _animator;

    [SerializeField]
    protected bool _isAttackByBoss = true;

    /// <summary>
    /// 初始化。通常會在這裡初始化單一魔《假Boss》的動作組合設定
    /// </summary>
    public virtual void Initial() { }

    /// <summary>
    /// 敗退撤離
    /// </summary>
    public virtual void Break() { }

    /// <summary>
    /// 設定是否要「或許」可以攻擊主角Pimm。可使用做為攻靶
    /// </summary>
    public virtual void SetIsAttackByBoss(bool _isAttack) { }
}
