/*
 * Cycles a sprite renderer through a sprite array at a fixed interval in Update. After Initial,
 * the renderer also gets a fixed local position and scale and, optionally, an endless yoyo scale
 * tween that is killed on destroy.
 */
using DG.Tweening;
using UnityEngine;

public class CustomSpriteRendererAnimation : MonoBehaviour {
    [SerializeField]
    private SpriteRenderer _spriteRenderer;
    [SerializeField]
    private Sprite[] _sprites;
    [SerializeField]
    private float _animationSpeed = 0.5f;
    [SerializeField]
    private Vector3 _locPos = Vector3.zero;
    [SerializeField]
    private Vector3 _locScale = Vector3.one;
    [Header("Scale yoyo animation")]
    [SerializeField]
    private bool _doScaleAnimation = false;
    [SerializeField]
    private Vector3 _animGoalScale = Vector3.one;
    [SerializeField]
    private float _animScaleDuration = 1f;

    private Tween _scaleTween;
    private int _currentIndex = 0;
    private float _accuLatency = 0;

    public void Initial() {
        // A dummy tween is assigned first so _scaleTween holds a tween even when the scale
        // animation is off.
        _scaleTween = EllerelExtensions.CreateDummyTween();

        _spriteRenderer.transform.localPosition = _locPos;
        _spriteRenderer.transform.localScale = _locScale;

        if (_doScaleAnimation) {
            // Minus one loops repeats forever, and Yoyo swings between the goal scale and the
            // scale set above.
            _scaleTween = _spriteRenderer.transform.DOScale(_animGoalScale, _animScaleDuration).SetLoops(-1, LoopType.Yoyo);
        }
    }

    private void OnDestroy() {
        _scaleTween.Kill();
        _scaleTween = null;
    }

    private void Update() {
        // Leftover time is dropped when the counter resets: with 0.5 and 0.3 s frames, the sprite
        // changes on the second frame and 0.1 s is lost.
        _accuLatency += Time.deltaTime;
        if (_accuLatency < _animationSpeed) { return; }
        _accuLatency = 0;

        // Wraps back to 0 before reading, so the first sprite follows the last one.
        _currentIndex = _currentIndex >= _sprites.Length ? 0 : _currentIndex;

        _spriteRenderer.sprite = _sprites[_currentIndex];
        _currentIndex++;
    }
}
