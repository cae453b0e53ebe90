using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pimm's HP display on the main HUD canvas (the canvas object also holds the counters that the
/// tutorial looks up under "Counter Objects"). The fighter code sets the maximum and the current HP
/// here; the bar fills by NowHP / MaxHP, e.g. 30 of 120 fills 0.25. In stamina stages the same
/// value is shown on the stamina bar instead.
/// The portrait follows the HP (normal, critical at or below a quarter, death at 0) unless an
/// ailment portrait is set; a hit shows the hurt face for a moment.
/// </summary>
public class UILifeMeter : MonoBehaviour
{
    private const float CRITICAL_HP_RATIO = 0.25f;
    private const float GET_HIT_PORTRAIT_DURATION = 0.5f;

    private static readonly eDebuffType[] DEBUFF_TEXT_ORDER = new eDebuffType[]
    {
        eDebuffType.DOT,
        eDebuffType.KO_ABSORB,
        eDebuffType.HEAL_ABSORB,
        eDebuffType.DRUNK,
        eDebuffType.SCARED,
        eDebuffType.BLINDED,
    };

    public static UILifeMeter Instance { get; private set; }

    [SerializeField] GameObject grp_LifeMeter;
    [SerializeField] GameObject grp_HPBar;
    [SerializeField] GameObject grp_StaminaBar;
    [SerializeField] Image pic_HPFill;
    [SerializeField] Image pic_StaminaFill;
    [SerializeField] Image pic_Portrait;
    [Tooltip("One per PIMM_PORTRAIT, in its order")]
    [SerializeField] Sprite[] _portraitSprites = new Sprite[0];
    [SerializeField] Text lab_Debuff;

    private float _maxHP = 100f;
    private float _nowHP = 100f;
    private bool _isStaminaMeter;
    private bool _hasStatusPortrait;
    private PIMM_PORTRAIT _statusPortrait = PIMM_PORTRAIT.NORMAL;
    private bool _isShowingGetHit;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public float MaxHP
    {
        get { return _maxHP; }
        set
        {
            // A full meter stays full when the maximum changes (e.g. an HP item raises it).
            bool wasFull = _nowHP >= _maxHP;
            _maxHP = value;
            _nowHP = wasFull ? _maxHP : Mathf.Min(_nowHP, _maxHP);
            RefreshBar();
        }
    }

    public GameObject GetUIRoot()
    {
        return grp_LifeMeter != null ? grp_LifeMeter : gameObject;
    }

    /// <summary>
    /// A fresh meter at the start of a fight: full HP, no ailment, the normal face.
    /// </summary>
    public void Init()
    {
        _nowHP = _maxHP;
        _hasStatusPortrait = false;
        _isShowingGetHit = false;
        CancelInvoke("EndGetHitPortrait");
        RefreshBar();
        RefreshPortrait();
        Temp_UpdateDebuffText();
    }

    public void SwitchToLifeMeter()
    {
        _isStaminaMeter = false;
        RefreshBar();
    }

    public void SwitchToStaminaMeter()
    {
        _isStaminaMeter = true;
        RefreshBar();
    }

    public void SetPimmHP(float hp)
    {
        _nowHP = Mathf.Clamp(hp, 0f, _maxHP);
        RefreshBar();
        RefreshPortrait();
    }

    /// <summary>
    /// An ailment's face; it stays until BackToHealthPortrait.
    /// </summary>
    public void SetStatusPortrait(PIMM_PORTRAIT portrait)
    {
        _hasStatusPortrait = true;
        _statusPortrait = portrait;
        RefreshPortrait();
    }

    public void BackToHealthPortrait()
    {
        _hasStatusPortrait = false;
        RefreshPortrait();
    }

    /// <summary>
    /// The hurt face for GET_HIT_PORTRAIT_DURATION seconds, then the face the meter had.
    /// </summary>
    public void ShowGetHitPortrait()
    {
        _isShowingGetHit = true;
        CancelInvoke("EndGetHitPortrait");
        Invoke("EndGetHitPortrait", GET_HIT_PORTRAIT_DURATION);
        RefreshPortrait();
    }

    private void EndGetHitPortrait()
    {
        _isShowingGetHit = false;
        RefreshPortrait();
    }

    /// <summary>
    /// Lists Pimm's current ailments, one per line.
    /// </summary>
    public void Temp_UpdateDebuffText()
    {
        if (lab_Debuff == null)
        {
            return;
        }

        StringBuilder text = new StringBuilder();
        PlayerCtrlPhase4 player = PlayerCtrlPhase4.Instance;
        if (player != null)
        {
            foreach (eDebuffType debuff in DEBUFF_TEXT_ORDER)
            {
                if (player.HasDebuff(debuff))
                {
                    if (text.Length > 0)
                    {
                        text.Append('\n');
                    }
                    text.Append(debuff.ToString());
                }
            }
        }
        lab_Debuff.text = text.ToString();
    }

    private void RefreshBar()
    {
        float ratio = _maxHP > 0f ? _nowHP / _maxHP : 0f;

        if (grp_HPBar != null)
        {
            grp_HPBar.SetActive(!_isStaminaMeter);
        }
        if (grp_StaminaBar != null)
        {
            grp_StaminaBar.SetActive(_isStaminaMeter);
        }

        Image fill = _isStaminaMeter ? pic_StaminaFill : pic_HPFill;
        if (fill != null)
        {
            fill.fillAmount = ratio;
        }
    }

    /// <summary>
    /// Death beats everything; then the hurt face, then an ailment, then the HP face.
    /// </summary>
    private PIMM_PORTRAIT GetCurrentPortrait()
    {
        if (_nowHP <= 0f)
        {
            return PIMM_PORTRAIT.DEATH;
        }
        if (_isShowingGetHit)
        {
            return PIMM_PORTRAIT.GETHIT;
        }
        if (_hasStatusPortrait)
        {
            return _statusPortrait;
        }
        if (_maxHP > 0f && _nowHP / _maxHP <= CRITICAL_HP_RATIO)
        {
            return PIMM_PORTRAIT.CRITICAL;
        }
        return PIMM_PORTRAIT.NORMAL;
    }

    private void RefreshPortrait()
    {
        if (pic_Portrait == null)
        {
            return;
        }

        int index = (int)GetCurrentPortrait();
        if (_portraitSprites != null && index < _portraitSprites.Length && _portraitSprites[index] != null)
        {
            pic_Portrait.sprite = _portraitSprites[index];
        }
    }
}
