using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The push-and-counter button of the resource bar: the player drags it up toward the enemy
/// standing at A. Released at least _triggerDistance above where the drag began, it starts the
/// push and counter (UIResourceBar.DoPushAndCounter); either way it slides back home. While it is
/// dragged the enemy at A is outlined. Disabled, it ignores drags.
/// </summary>
public class UIDragPnCBtn : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Screen pixels upward the button must be dragged to count.
    /// </summary>
    [SerializeField]
    private float _triggerDistance = 150f;

    private Vector3 _oriPosition;
    private Vector2 _dragStart;
    private bool _isDragging;
    private EnemyCtrlPhase4 _outlinedEnemy;

    private void Awake()
    {
        _oriPosition = transform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled || eventData == null)
        {
            return;
        }
        _isDragging = true;
        _dragStart = eventData.position;
        PlayBeginDragEffect();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_isDragging || eventData == null)
        {
            return;
        }
        transform.position = new Vector3(eventData.position.x, eventData.position.y, transform.position.z);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_isDragging)
        {
            return;
        }
        _isDragging = false;

        bool reached = eventData != null && eventData.position.y - _dragStart.y >= _triggerDistance;
        PlayEndDragEffect();
        BackToOriPos(0.2f);

        if (reached && enabled)
        {
            UIResourceBar.Instance.DoPushAndCounter();
        }
    }

    /// <summary>
    /// Slides the button home over the duration (at once for 0).
    /// </summary>
    public void BackToOriPos(float duration)
    {
        _isDragging = false;
        transform.DOKill();
        if (duration <= 0f)
        {
            transform.position = _oriPosition;
            return;
        }
        transform.DOMove(_oriPosition, duration);
    }

    private void PlayBeginDragEffect()
    {
        EnemyCtrlPhase4 enemy = PrototypePhase4Manager.Instance != null ? PrototypePhase4Manager.Instance.CurrentEnemyInA : null;
        MaterialEffect outline = GetOutline(enemy);
        if (outline != null)
        {
            outline.PlaySimpleForward(float.MinValue);
            _outlinedEnemy = enemy;
        }
    }

    /// <summary>
    /// Takes the outline off the enemy the drag outlined.
    /// </summary>
    public void PlayEndDragEffect()
    {
        MaterialEffect outline = GetOutline(_outlinedEnemy);
        if (outline != null)
        {
            outline.ResetMaterial();
        }
        _outlinedEnemy = null;
    }

    private static MaterialEffect GetOutline(EnemyCtrlPhase4 enemy)
    {
        if (enemy == null)
        {
            return null;
        }
        MaterialEffects effects = enemy.GetComponentInChildren<MaterialEffects>();
        return effects != null ? effects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST) : null;
    }
}
