/*
 * Records whether the pointer is over this UI element using EventSystem enter and exit callbacks,
 * and exposes that flag through IsHovered.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIImageInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private bool _isHovered;

    public void OnPointerEnter(PointerEventData eventData)
    {
        _isHovered = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _isHovered = false;
    }

    public bool IsHovered
    {
        get { return _isHovered; }
    }
}
