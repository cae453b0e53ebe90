/*
 * Shows a boss's health as an image fill. Init stores the full health and fills the bar at once,
 * and SetHP clamps health to 0..full and slides the fill to health over full. Every change, and
 * destroying the object, first kills the running slide, so at most one slide exists.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boss's health bar. Init sets the boss's full health and shows the bar full; SetHP slides the
/// bar to the new health; Set2ndBar fills the second bar (a boss's further life) from 0 to 1.
/// </summary>
public class UIBossHP : MonoBehaviour
{
    public static UIBossHP Instance { get; private set; }

    [SerializeField]
    private GameObject _root;
    [SerializeField]
    private Image _hpBar;
    [SerializeField]
    private Image _secondBar;
    [SerializeField]
    private float _barTweenDuration = 0.3f;

    private float _maxHP = 100f;
    private float _currentHP = 100f;
    private Tween _barTween;

    public float MaxHP
    {
        get { return _maxHP; }
    }

    public float CurrentHP
    {
        get { return _currentHP; }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        KillBarTween();
        // A newer object that woke later keeps Instance.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Init(float maxHP)
    {
        // A floor of 1 keeps SetHP's ratio finite; Init(0) gives a full health of 1.
        _maxHP = Mathf.Max(1f, maxHP);
        _currentHP = _maxHP;
        Activate();
        KillBarTween();
        if (_hpBar != null)
        {
            _hpBar.fillAmount = 1f;
        }
    }

    public void SetHP(float hp)
    {
        _currentHP = Mathf.Clamp(hp, 0f, _maxHP);
        KillBarTween();
        if (_hpBar != null)
        {
            Image bar = _hpBar;
            // With full health 200, SetHP(50) slides from the current fill to 0.25, and SetHP(-10)
            // clamps to 0 and empties the bar.
            _barTween = DOTween.To(() => bar.fillAmount, x => bar.fillAmount = x, _currentHP / _maxHP, _barTweenDuration);
        }
    }

    public void Set2ndBar(float fill)
    {
        if (_secondBar != null)
        {
            // Clamped to 0..1, so 1.5 fills the bar completely.
            _secondBar.fillAmount = Mathf.Clamp01(fill);
        }
    }

    public void Activate()
    {
        (_root != null ? _root : gameObject).SetActive(true);
    }

    public void Deactivate()
    {
        (_root != null ? _root : gameObject).SetActive(false);
    }

    private void KillBarTween()
    {
        if (_barTween != null)
        {
            _barTween.Kill();
            _barTween = null;
        }
    }
}
