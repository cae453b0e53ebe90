/*
 * Draws a straight line between two RectTransform points and animates it. StartRunning slides the
 * end point out from the start point to where the end was placed, then reports success.
 * DoFadeOutTween slides the start point onto the end and then deactivates the object. Each frame
 * of either tween sets the inherited _clear flag, and the two points reach the base class through
 * RebuildVector2Points.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class SimpleAnimStraightLine : BaseVectorLine
{
    private float _animFadeInDuration = 0.5f;
    private float _animFadeOutDuration = 0.25f;
    
    private RectTransform _rtStart;
    private RectTransform _rtEnd;
    
    private bool _fadeOutOnFailed;
    
    private Tween _tween;
    private Vector2 _goalPosition;
    
    public override void Initial()
    {
        base.Initial();

        // _tween gets a value here so the Kill calls in the fade methods and OnDestroy have a
        // tween to act on.
        _tween = HamsterdamExtensions.CreateDummyTween();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _tween.Kill();
        _tween = null;
    }

    public override void Update()
    {
        base.Update();
    }

    public override void StartRunning()
    {
        base.StartRunning();
        
        DoFadeInTween();
    }

    private void DoFadeInTween()
    {
        // The end's placed position becomes the goal, and the end is then moved onto the start so
        // the line begins with zero length.
        _goalPosition = _rtEnd.anchoredPosition;
        _rtEnd.anchoredPosition = _rtStart.anchoredPosition;
        _tween.Kill();
        _tween = DOTween.To(()=>_rtEnd.anchoredPosition, 
            (Vector2 value) => _rtEnd.anchoredPosition = value, _goalPosition, _animFadeInDuration)
            .OnUpdate(()=>_clear = true)
            .OnComplete(()=>DoSuccessProcess());
    }

    public void DoFadeOutTween()
    {
        _goalPosition = _rtEnd.anchoredPosition;
        // Kill(true) completes any running tween before killing it.
        _tween.Kill(true);
        // Moving the start onto the end shrinks the line to nothing before the object is hidden.
        _tween = DOTween.To(()=>_rtStart.anchoredPosition, 
            (Vector2 value) => _rtStart.anchoredPosition = value, _goalPosition, _animFadeOutDuration)
            .OnUpdate(()=>_clear = true)
            .OnComplete(()=>this.gameObject.SetActive(false));
    }

    protected override void RebuildVector2Points()
    {
        // The line is made of just these two points, start then end, at their current positions.
        _usedAnchorArray = new[] { _rtStart.anchoredPosition, _rtEnd.anchoredPosition };
    }

    public override void DoSuccessProcess()
    {
        base.DoSuccessProcess();
        if(OnSuccessfulEvents != null)
            OnSuccessfulEvents.Invoke();
    }

    public override void DoFailProcess()
    {
        base.DoFailProcess();
        
        // The fade-out runs only when configured; the fail events fire either way and right away,
        // not after the fade.
        if(_fadeOutOnFailed)
            DoFadeOutTween();
        
        if(OnFailEvents != null)
            OnFailEvents.Invoke();
    }

    public RectTransform RtEnd
    {
        get => _rtEnd;
        set => _rtEnd = value;
    }

    public RectTransform RtStart
    {
        get => _rtStart;
        set => _rtStart = value;
    }

    public bool FadeOutOnFailed
    {
        get => _fadeOutOnFailed;
        set => _fadeOutOnFailed = value;
    }

    public float AnimFadeInDuration
    {
        get => _animFadeInDuration;
        set => _animFadeInDuration = value;
    }

    public float AnimFadeOutDuration
    {
        get => _animFadeOutDuration;
        set => _animFadeOutDuration = value;
    }
}
