/*
 * Shows a key counter in the UI and flies key icons from a world position up to it. One live
 * instance is kept in a static field between Awake and OnDestroy and returned by Get, which the
 * flight code also uses to find the counter. Start moves the counter down for some screen ratios.
 * UpdateView must be called after CurrentKeyCount changes, because the setter alone does not touch
 * the text.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICageKeyCount : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Get returns null before the first Awake and after
    /// destruction.
    /// </summary>
    private static UICageKeyCount ms_Instance;

    [SerializeField]
    private RectTransform _rtRoot;

    [SerializeField]
    private Text _text;

    [ContextMenuItem("SpawnIconToCageUI", "SpawnIconToCageUI")]
    [SerializeField]
    private GameObject _prefab;

    [SerializeField]
    private GameObject _particleEffect;

    private int _currentKeyCount;

    private int _maxKeyCount;


    public int CurrentKeyCount
    {
        get
        {
            return this._currentKeyCount;
        }
        set
        {
            this._currentKeyCount = value;
        }
    }

    public int MaxKeyCount
    {
        get
        {
            return this._maxKeyCount;
        }
        set
        {
            this._maxKeyCount = value;
        }
    }

    public RectTransform RtRoot
    {
        get
        {
            return this._rtRoot;
        }
    }


    private void Awake()
    {
        UICageKeyCount.ms_Instance = this;
    }

    private void Start()
    {
        this.CheckUILayout();
    }

    private void OnDestroy()
    {
        UICageKeyCount.ms_Instance = null;
    }

    public void Deactive()
    {
        this._rtRoot.gameObject.SetActive(false);
    }

    public void Activate()
    {
        this._rtRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// Writing the count also re-shows the root if Deactive hid it.
    /// </summary>
    public void UpdateView()
    {
        this.Activate();
        this._text.text = this._currentKeyCount.ToString();
    }

    public void SpawnIconToCageUI(Vector3 spawnPos, Action callback = null)
    {
        // The particle effect and the icon both start at spawnPos; both are destroyed when the
        // flight ends, and only then does callback run.
        GameObject EffectObj = UnityEngine.Object.Instantiate<GameObject>(this._particleEffect);
        EffectObj.transform.position = spawnPos;
        EffectObj.transform.localScale = new Vector3(2f, 2f, 2f);
        GameObject go = UnityEngine.Object.Instantiate<GameObject>(this._prefab);
        go.transform.position = spawnPos;
        // The counter's UI position is projected to the screen with no camera, then back into the
        // world 75 units in front of the main camera, giving a world point that appears over the
        // counter.
        Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(null, UICageKeyCount.Get().RtRoot.position);
        screenPos.z = 75f;
        Vector3 endPos = Camera.main.ScreenToWorldPoint(screenPos);
        float duration = (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.TEST_RUNNER) ? 0.5f : 0.25f;
        // The placeholder gives t a value before the lambdas capture it; they read t when they
        // run, and by then it holds the real tween.
        Tweener t = HamsterdamExtensions.CreateDummyTween();
        t = DOTween.To(() => go.transform.position, delegate (Vector3 pos)
        {
            go.transform.position = pos;
        }, endPos, duration).SetEase(Ease.InOutCirc).OnUpdate(delegate
        {
            // Each frame the end value follows the counter's current position and the tween
            // restarts from the icon's position over the remaining time. For example, at 0.5 s
            // with 0.2 s elapsed it continues over 0.3 s. Below 0.01 s left, retargeting stops, so
            // the last frames never get a near-zero duration.
            float timeLeft = t.Duration(true) - t.Elapsed(true);
            if (timeLeft <= 0.01f)
            {
                return;
            }
            screenPos = RectTransformUtility.WorldToScreenPoint(null, UICageKeyCount.Get().RtRoot.position);
            screenPos.z = 75f;
            t.ChangeEndValue(Camera.main.ScreenToWorldPoint(screenPos), timeLeft, true);
        }).OnComplete(delegate
        {
            UnityEngine.Object.Destroy(go);
            UnityEngine.Object.Destroy(EffectObj);
            if (callback != null)
            {
                callback();
            }
        });
    }

    private void CheckUILayout()
    {
        // Only applies when partial UI repositioning is enabled: 4:3 lowers the root 125 units,
        // 16:10 lowers it 25, and other ratios keep it in place.
        if (!HamsterdamParameter.Instance.UsingParam.EnablePartialUIPositionChange)
        {
            return;
        }
        eResolutionType nowResolution = UIResolutionMgr.Instance.NowResolution;
        if (nowResolution != eResolutionType.eRESOLUTION_4X3)
        {
            if (nowResolution == eResolutionType.eRESOLUTION_16X10)
            {
                this._rtRoot.anchoredPosition = new Vector2(((Vector3)this._rtRoot.anchoredPosition).x, ((Vector3)this._rtRoot.anchoredPosition).y - 25f);
            }
        }
        else
        {
            this._rtRoot.anchoredPosition = new Vector2(((Vector3)this._rtRoot.anchoredPosition).x, ((Vector3)this._rtRoot.anchoredPosition).y - 125f);
        }
    }

    public static UICageKeyCount Get()
    {
        return UICageKeyCount.ms_Instance;
    }
}
