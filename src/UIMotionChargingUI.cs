/*
 * Shows a charging progress bar while motion-charge progress events arrive and hides it when
 * charging ends or a charge attack is triggered. The root starts hidden in Awake, and the first
 * progress update makes it visible. OnDestroy removes every subscription made in Awake.
 */
using Ellerel.UI.CustomStructure;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class UIMotionChargingUI : MonoBehaviour
{
    [SerializeField]
    private RectTransform _root = null;
    [SerializeField]
    private Image _progressImage=null;

    private void Awake()
    {
        _root.gameObject.SetActive(false);
        GamepadController.OnMotionChargingStartEvent += OnMotionChargingStartHandler;
        GamepadController.OnMotionChargingEndEvent += OnMotionChargingEndHandler;
        // A charge attack reuses the end handler, so the bar hides on attack as well.
        GamepadController.MotionTriggerChargeAttackEvent += OnMotionChargingEndHandler;
        MotionChargeController.Get().MotionChargingProgressEvent += SetProgressHandler;
    }
    private void OnDestroy()
    {
        GamepadController.OnMotionChargingStartEvent -= OnMotionChargingStartHandler;
        GamepadController.OnMotionChargingEndEvent -= OnMotionChargingEndHandler;
        GamepadController.MotionTriggerChargeAttackEvent -= OnMotionChargingEndHandler;
        MotionChargeController.Get().MotionChargingProgressEvent -= SetProgressHandler;
    }
    /// <summary>
    /// Nothing happens on start; visibility comes from the first progress event.
    /// </summary>
    private void OnMotionChargingStartHandler()
    {

    }
    private void OnMotionChargingEndHandler()
    {
        _root.gameObject.SetActive(false);
    }
    private void SetProgressHandler(float progress)
    {

        // fillAmount is used on a 0 to 1 scale.
        _progressImage.fillAmount= progress;
        // Activates the root only when it is hidden.
        if(!_root.gameObject.activeSelf)
        _root.gameObject.SetActive(true);
    }

}
