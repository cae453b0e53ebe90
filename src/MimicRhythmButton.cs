using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A widget that looks like a rhythm button inside a rail-road pattern: a single timed tap. Once
/// running, a tap on its button before _failDuration runs out is a success; otherwise it fails.
/// AttackType is the attack the player answers with (set by the pattern: 1 and 2 alternate,
/// 999 for the disguised last one).
/// </summary>
public class MimicRhythmButton : BaseIAWidget
{
    [SerializeField]
    private Button _button;

    [SerializeField]
    private float _failDuration = 1.5f;

    private int _attackType;
    private bool _isRunning;
    private float _elapsed;

    public int AttackType
    {
        get { return _attackType; }
        set { _attackType = value; }
    }

    public override void Initial()
    {
        base.Initial();
        if (_button != null)
        {
            _button.onClick.RemoveListener(ClickHandler);
            _button.onClick.AddListener(ClickHandler);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_button != null)
        {
            _button.onClick.RemoveListener(ClickHandler);
        }
    }

    public override void StartRunning()
    {
        base.StartRunning();
        _isRunning = true;
        _elapsed = 0f;
        if (OnStartRunningEvents != null)
        {
            OnStartRunningEvents(this);
        }
    }

    public override void Update()
    {
        base.Update();
        if (!_isRunning)
        {
            return;
        }

        _elapsed += Time.deltaTime;
        if (_elapsed >= _failDuration)
        {
            _isRunning = false;
            DoFailProcess();
        }
    }

    private void ClickHandler()
    {
        if (!_isRunning)
        {
            return;
        }
        _isRunning = false;
        DoSuccessProcess();
    }

    public override void DoSuccessProcess()
    {
        base.DoSuccessProcess();
        gameObject.SetActive(false);
        if (OnProgressSuccessfulEvents != null)
        {
            OnProgressSuccessfulEvents(this);
        }
        if (OnSuccessfulEvents != null)
        {
            OnSuccessfulEvents();
        }
    }

    public override void DoFailProcess()
    {
        if (DEBUG_AUTO_COMPLETE)
        {
            DoSuccessProcess();
            return;
        }
        base.DoFailProcess();
        if (OnFailEvents != null)
        {
            OnFailEvents();
        }
    }
}
