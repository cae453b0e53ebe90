using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A UI element the player drags and that bounces back home when let go (test input for throwing
/// an enemy). Let go inside _effectArea, it raises EndDragInEffectAreaEvent, which the throw button
/// sets while a throw is offered.
/// </summary>
public class TestUIBouncyDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public static Action EndDragInEffectAreaEvent;

    [SerializeField]
    private RectTransform _effectArea;

    [SerializeField]
    private float _bounceBackDuration = 0.3f;

    private Vector3 _homePosition;

    private void Awake()
    {
        _homePosition = transform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        transform.DOKill();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData == null)
        {
            return;
        }
        transform.position = new Vector3(eventData.position.x, eventData.position.y, transform.position.z);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        bool inEffectArea = eventData != null && _effectArea != null
            && RectTransformUtility.RectangleContainsScreenPoint(_effectArea, eventData.position, null);

        transform.DOMove(_homePosition, _bounceBackDuration).SetEase(Ease.OutBack);

        if (inEffectArea && EndDragInEffectAreaEvent != null)
        {
            EndDragInEffectAreaEvent();
        }
    }
}
