/*
 * Shows hit feedback text and a separate "big hit" text, each popping in and then fading out.
 * Start must run before ShowText. It applies the 4:3 layout shift, then records that shifted
 * position as the jiggle origin, caches both RectTransforms and creates placeholder tweens.
 * ShowText(eHitMessage) resolves text and color through HitMessageHandler, then calls the string
 * overload. That overload optionally offsets the text at random and shows it. With tweening on,
 * the text scales from 0 to 1 with a bounce over TWEEN_SCALE_DURATION. Alpha then drops to 0 over
 * TWEEN_FADEOUT_DURATION, and the text is hidden. The big-hit text runs the same sequence on its
 * own tween.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Ellerel.UI.CustomStructure;
using UnityEngine;
using UnityEngine.UI;

public class UIHitMessage : MonoBehaviour
{
    static UIHitMessage Instance;

    [SerializeField]
    private TMPro.TextMeshProUGUI _tfMain;

    [SerializeField]
    private TMPro.TextMeshProUGUI _bigHitText;

    private RectTransform _rt;
    private Vector2 _originalPosition;

    /// <summary>
    /// ContextMenuItem adds a "test" entry to this field's inspector menu that calls DebugTest.
    /// </summary>
    [ContextMenuItem("test", "DebugTest")]
    [SerializeField]
    private float TWEEN_SCALE_DURATION = 0.3f;

    [SerializeField]
    private float TWEEN_FADEOUT_DURATION = 0.1f;

    [SerializeField]
    private Vector2 JIGGLE_RANGE = Vector2.zero;

    [SerializeField]
    private bool _enableJigglePosition = true;


    private RectTransform _perfectTextRT;
    private RectTransform _bigHitTextRT;

    private Tween _mainTween;
    private Tween _rotTween;

    private Tween _bigHitTween;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Runs before _originalPosition is read, so the 4:3 offset becomes part of the base
        // position that jiggle offsets start from.
        CheckUILayout();

        _rt = GetComponent<RectTransform>();
        _originalPosition = _rt.anchoredPosition;

        _perfectTextRT = _tfMain.gameObject.GetComponent<RectTransform>();
        _bigHitTextRT = _bigHitText.gameObject.GetComponent<RectTransform>();

        // Placeholder tweens let the first Kill call work before any real tween exists.
        this._rotTween = EllerelExtensions.CreateDummyTween();
        this._mainTween = EllerelExtensions.CreateDummyTween();
        this._bigHitTween = EllerelExtensions.CreateDummyTween();

        SetVisible(false);

        _bigHitText.text = StringDataMgr.Instance.GetString("Str_InLevel_07");
    }

    private void DebugTest()
    {
        ShowText(eHitMessage.PERFECT, true);
    }

    public void ShowText(string msg, Color color, bool tween = false)
    {
        _tfMain.text = msg;
        _tfMain.color = color;

        if (_enableJigglePosition)
        {
            // Each axis gets an offset drawn from ±range. With JIGGLE_RANGE (10, 5), the text
            // lands within 10 units horizontally and 5 vertically of the origin. A zero range
            // leaves it in place.
            var offsetX = Random.Range(-JIGGLE_RANGE.x, JIGGLE_RANGE.x);
            var offsetY = Random.Range(-JIGGLE_RANGE.y, JIGGLE_RANGE.y);
            _rt.anchoredPosition = _originalPosition + new Vector2(offsetX, offsetY);
        }

        SetVisible(true);

        if (tween)
            TweenProcess();
    }

    public void ShowText(eHitMessage eMsg, bool tween = false)
    {
        string message = string.Empty;
        Color color = Color.white;

        HitMessageHandler.Process(eMsg, out message, out color);

        this.ShowText(message, color, tween);
    }

    private void TweenProcess()
    {
        // A new hit cancels a pop or fade still in progress and restarts from scale zero.
        _mainTween.Kill();
        _perfectTextRT.localScale = Vector3.zero;
        _mainTween = DOTween.To(
            () => _perfectTextRT.localScale,
            (value) => _perfectTextRT.localScale = value,
            Vector3.one,
            TWEEN_SCALE_DURATION
            ).SetEase(Ease.OutBounce).OnComplete(
            ()=>
            {
                var alphaValue = 1f;
                // Storing the fade tween in _mainTween lets the next TweenProcess call Kill the
                // fade too, not just the finished scale tween.
                _mainTween = DOTween.To(
                    () => alphaValue,
                    (value) => alphaValue = value,
                    0f,
                    TWEEN_FADEOUT_DURATION
                ).OnUpdate(()=>
                {
                    // Only alpha changes; the color set by ShowText keeps its red, green and blue.
                    _tfMain.color = new Color(_tfMain.color.r, _tfMain.color.g, _tfMain.color.b, alphaValue);
                }
                ).OnComplete(()=>
                {
                    SetVisible(false);
                });
            });
    }

    public void SetVisible(bool value)
    {
        if (value)
        {
            // A finished fade leaves alpha at 0, so showing the text again restores full opacity.
            _tfMain.color = new Color(_tfMain.color.r, _tfMain.color.g, _tfMain.color.b, 1.0f);
        }

        _tfMain.gameObject.SetActive(value);
    }

    public void ShowBigHitText()
    {
        // Restores full opacity before popping in, because the previous big-hit fade ended at
        // alpha 0.
        _bigHitText.color = new Color(_bigHitText.color.r, _bigHitText.color.g, _bigHitText.color.b, 1.0f);
        _bigHitText.gameObject.SetActive(true);
        BigHitTweenProcess();
    }

    private void BigHitTweenProcess()
    {
        _bigHitTween.Kill();

        _bigHitTextRT.localScale = Vector3.zero;
        _bigHitTween = DOTween.To(
            () => _bigHitTextRT.localScale,
            (value) => _bigHitTextRT.localScale = value,
            Vector3.one,
            TWEEN_SCALE_DURATION
            ).SetEase(Ease.OutBounce).OnComplete(
            () =>
            {
                var alphaValue = 1f;
                // As in TweenProcess, the fade replaces _bigHitTween so a later call can kill it.
                _bigHitTween = DOTween.To(
                    () => alphaValue,
                    (value) => alphaValue = value,
                    0f,
                    TWEEN_FADEOUT_DURATION
                ).OnUpdate(() =>
                {
                    _bigHitText.color = new Color(_bigHitText.color.r, _bigHitText.color.g, _bigHitText.color.b, alphaValue);
                }
                ).OnComplete(() =>
                {
                    _bigHitText.gameObject.SetActive(false);
                });
            });
    }

    private void CheckUILayout()
    {
        // The shift applies only when partial UI repositioning is enabled and the current
        // resolution is 4:3.
        if (!EllerelParameter.Instance.UsingParam.EnablePartialUIPositionChange)
            return;

        var resolution = UIResolutionMgr.Instance.NowResolution;

        if (resolution != eResolutionType.eRESOLUTION_4X3)
            return;

        //寫死的
        var rt = GetComponent<RectTransform>();
        var ap = (Vector3)rt.anchoredPosition;

        // In 4:3 the panel moves down by a fixed 125 units.
        rt.anchoredPosition = new Vector2(ap.x, ap.y - 125f);
    }

    /// <summary>
    /// Returns null until this component's Awake has run.
    /// </summary>
    static public UIHitMessage Get()
    {
        return Instance;
    }
}
