/*
 * Shows a button that bobs back and forth until it is tapped once. The tap unsubscribes itself,
 * stops the tween, hides the button and asks CitizenFollowManager to send citizens back home
 * toward the goal locator. The tween is built in Awake before Start subscribes, and OnDestroy
 * deactivates the detector, kills the tween and removes the handler.
 */
using DG.Tweening;
using Lean;
using UnityEngine;
using UnityEngine.Events;

public class CitizenHomeButton : MonoBehaviour
{
  [SerializeField] private Transform _tapPlaneButton;
  [SerializeField] private SingleTapDetector _tapDetector;
  [SerializeField] private Transform _goalLocator; // 市民跑到按鈕後移動到終點

  private Tween _buttonMoveTween;

  private void Awake()
  {
    // A loop count of -1 with Yoyo repeats forever: one second moving 3 units against the button's
    // forward vector, then one second back.
    _buttonMoveTween = DOTween.To(() => _tapPlaneButton.localPosition,
       newPos => _tapPlaneButton.localPosition = newPos,
       _tapPlaneButton.localPosition - _tapPlaneButton.forward * 3f,
       1f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
  }

  // Start is called before the first frame update
  void Start()
  {
    _tapDetector.Activate();
    _tapDetector.SingleTapEvent += SingleTapHandler;
  }

  private void OnDestroy()
  {
    _tapDetector.Deactivate();
    _buttonMoveTween.Kill();
    _tapDetector.SingleTapEvent -= SingleTapHandler;
  }

  private void SingleTapHandler(LeanFinger finger)
  {
    // Unsubscribing first makes a second tap before the button hides unable to send citizens home
    // twice.
    _tapDetector.SingleTapEvent -= SingleTapHandler;
    _buttonMoveTween.Kill();
    _tapPlaneButton.gameObject.SetActive(false);
    CitizenFollowManager.Get().SendCitizenBackHome(_goalLocator);
  }
}
