/*
 * Drives a train marker that moves its parent RectTransform through a list of railroad button
 * stations at a set speed, judging each button as the train passes it. Initial routes the UI
 * button, the gamepad timed tap and eight left/right snap motion events to one click handler.
 * StartRunning reports success at once and starts moving after a short delay. MoveToNextStation
 * chains one linear DOTween leg per station. Each leg's update callback tracks _currentButton,
 * plays its effects and hints, and fails the button once the train has left it unpressed.
 */
using System;
using System.Collections.Generic;
using Ellerel;
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

public class UITrain : BaseIAWidget
{
    [SerializeField]
    private Button _button;
    /// <summary>
    /// Replaced in Initial by the component on _button. Its IsHovered value drives the hover input
    /// in Update.
    /// </summary>
    [SerializeField]
    private UIImageInfo _buttonInfo;

    /// <summary>
    /// The button currently being judged. It is picked from the first station on the first tween
    /// update and advances only when the train passes a completed button.
    /// </summary>
    private ProxyRailRoadButton _currentButton;
    /// <summary>
    /// This is the parent's RectTransform, so tweens move the whole parent and all distances
    /// compare anchored positions.
    /// </summary>
    private RectTransform _rt;
    private Tweener _moveTween;

    /// <summary>
    /// Stations in travel order, filled through the Stations property. GetNextProxyButton relies on
    /// this order.
    /// </summary>
    [SerializeField]
    private IList<ProxyRailRoadButton> _stations = new List<ProxyRailRoadButton>();
    /// <summary>
    /// The next station to travel to. It is not reset by Initial.
    /// </summary>
    private int _stationIndex;
    [SerializeField]
    private float BUTTON_CLICK_TOLERANCE = 75;
    [SerializeField]
    private float DRAG_INPUT_TOLERANCE = 50;
    [ContextMenuItem("DebugRun", "DebugRun")]
    [SerializeField]
    private float _speed = 330;
    /// <summary>
    /// Unit direction of the latest leg, reused by DebugFinalMoveToNextStation to carry on in a
    /// straight line.
    /// </summary>
    private Vector2 _direction;

    [SerializeField]
    private bool _allowDragInput = true;
    
    /// <summary>
    /// Each call adds OnButtonClickHandler to every input event again, while OnDestroy removes one
    /// copy from each.
    /// </summary>
    public override void Initial()
    {
        base.Initial();

        this._rt = this.transform.parent as RectTransform;
        this._moveTween = EllerelExtensions.CreateDummyTween ();
        this._buttonInfo = this._button.GetComponent<UIImageInfo>();
        this._button.onClick.AddListener(this.OnButtonClickHandler);

        GamepadController.OnTIA_TimedTap += this.OnButtonClickHandler; // 遊戲中(TIA事件)地鐵按按鈕，改為（L鍵）/（R鍵）

        MotionController.Get().LeftJoyConSnapLeftEvent += this.OnButtonClickHandler; // 按地鐵按鈕，改為Joycon-L snap(left/ right/ up/ down)，或Joycon-R snap(left/ right/ up/ down)。
        MotionController.Get().LeftJoyConSnapRightEvent += this.OnButtonClickHandler;
        MotionController.Get().LeftJoyConSnapUpEvent += this.OnButtonClickHandler;
        MotionController.Get().LeftJoyConSnapDownEvent += this.OnButtonClickHandler;

        MotionController.Get().RightJoyConSnapLeftEvent += this.OnButtonClickHandler;
        MotionController.Get().RightJoyConSnapRightEvent += this.OnButtonClickHandler;
        MotionController.Get().RightJoyConSnapUpEvent += this.OnButtonClickHandler;
        MotionController.Get().RightJoyConSnapDownEvent += this.OnButtonClickHandler;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        this._button.onClick.RemoveAllListeners();

        GamepadController.OnTIA_TimedTap -= this.OnButtonClickHandler; // 遊戲中(TIA事件)地鐵按按鈕，改為（L鍵）/（R鍵）

        MotionController.Get().LeftJoyConSnapLeftEvent -= this.OnButtonClickHandler;
        MotionController.Get().LeftJoyConSnapRightEvent -= this.OnButtonClickHandler;
        MotionController.Get().LeftJoyConSnapUpEvent -= this.OnButtonClickHandler;
        MotionController.Get().LeftJoyConSnapDownEvent -= this.OnButtonClickHandler;

        MotionController.Get().RightJoyConSnapLeftEvent -= this.OnButtonClickHandler;
        MotionController.Get().RightJoyConSnapRightEvent -= this.OnButtonClickHandler;
        MotionController.Get().RightJoyConSnapUpEvent -= this.OnButtonClickHandler;
        MotionController.Get().RightJoyConSnapDownEvent -= this.OnButtonClickHandler;
    }

    /// <summary>
    /// Success is raised right away, before any button is judged; button outcomes are reported per
    /// button. The first leg starts after a 0.4 delay.
    /// </summary>
    public override void StartRunning()
    {
        base.StartRunning();
        
        this.SetDelayCall(0.4f, () => { this.MoveToNextStation(); });
        this.DoSuccessProcess();
    }

    private void DebugRun()
    {
        this.Initial();
        this.StartRunning();
    }

    private void MoveToNextStation()
    {
        // Once every station has been started, the train carries on past the last one instead.
        if (this._stationIndex >= this._stations.Count)
        {
            this.DebugFinalMoveToNextStation();
            return;
        }

        ProxyRailRoadButton station = this._stations[this._stationIndex];
        RectTransform target = station.transform as RectTransform;
        // Duration follows from distance and speed, so legs of different lengths move at the same
        // rate.
        float duration = Vector3.Distance(target.anchoredPosition, this._rt.anchoredPosition) / this._speed;
        this._direction = target.anchoredPosition - this._rt.anchoredPosition;
        this._direction.Normalize();

        // Starts true for each leg. The first leg clears it when it picks the first station, and
        // clearing it also stops the pass check for the rest of that leg.
        bool hasTouchTarget = true;
        // The previous tween is killed without completing, so only one tween moves _rt at a time.
        this._moveTween.Kill(false);
        this._moveTween = DOTween.To(
              () => { return this._rt.anchoredPosition; }
            , (value) => { this._rt.anchoredPosition = value; }
            , target.anchoredPosition
            , duration)
            .SetEase(Ease.Linear)
            .OnUpdate(() =>
            {
                // Stays 0 while no button is current. The != 0 checks below also skip the frame on
                // which the train sits exactly on the button.
                float distance = 0;
                if (this._currentButton != null)
                {
                    RectTransform targetButton = this._currentButton.transform as RectTransform;
                    distance = Vector3.Distance(targetButton.anchoredPosition, this._rt.anchoredPosition);
                }

                if (this._currentButton == null)
                {
                    // Only on the first leg's first update: the target station becomes the current
                    // button and its activation effect plays over the leg's duration.
                    hasTouchTarget = false;
                    this._currentButton = station;
                    this._currentButton.RailRoadButton.PlayActivateEffect(duration);
                }

                #region [2019-07-18規劃書][TIA_玩家操作進度/成敗目視性]判斷是否為地鐵->按按鈕->按鈕光效1.0秒後消失的階段 也就是在常態下，按鈕會在地鐵後面1.0秒提前亮起，並於亮起後的1.0秒後消失
                if (this._currentButton != null && distance != 0 && distance <= BUTTON_CLICK_TOLERANCE && !this._currentButton.IsComplete)
                {
                    this._currentButton.RailRoadButton.ControllerButtonEffect(); // 2019-07-18規劃書][TIA_玩家操作進度/成敗目視性] 按鈕 按鈕角色動畫改為循序左右擺動
                }
                #endregion
                #region [2019-07-30規劃書][TIA_手把錯誤操作教學功能] 手把或體感裝置怎麼用的教學效果
                if (this._currentButton != null && distance != 0 && distance <= BUTTON_CLICK_TOLERANCE * 4.20f && this._currentButton.RailRoadButton != null && this._currentButton.RailRoadButton.TIA_TutorialIcon != null && !this._currentButton.IsComplete)
                {
                    this._currentButton.RailRoadButton.TIA_TutorialIcon.GetComponent<TIATutorialIconCtrl>().CallTutorialTrainHint(this._rt.transform.position); // 2019-07-30規劃書][TIA_手把錯誤操作教學功能] 按鈕旁出現提示
                }
                #endregion

                // With a tolerance of 75, a button is judged once the train is 75 units away from
                // it. A completed button hands over to the next station, which lights up. An
                // incomplete one is failed with 0.30 and shows the failed effect; because
                // hasTouchTarget stays set, this repeats on every later update of the leg while
                // the button remains incomplete.
                if (hasTouchTarget && distance >= BUTTON_CLICK_TOLERANCE)
                {
                    if (this._currentButton.IsComplete)
                    {
                        hasTouchTarget = false;
                        this._currentButton = this.GetNextProxyButton(this._currentButton);
                        this._currentButton.RailRoadButton.PlayActivateEffect(duration);
                    }
                    else if (!this._currentButton.IsComplete)
                    {
                        this._currentButton.RailRoadButton.DoFailProcess(0.30f);
                        this._currentButton.RailRoadButton.PlayFailedEffect();
                    }
                }
            })
            .OnComplete(() => { this.MoveToNextStation(); });
        
        // Incremented while the leg is set up, so this leg's OnComplete heads for the following
        // station.
        this._stationIndex++;
    }

    /// <summary>
    /// Moves 1000 units further along the last direction, timing the run from the current button's
    /// position rather than the train's. Unlike the normal legs, failure is checked first on every
    /// update, and the effects run without the distance != 0 guard.
    /// </summary>
    private void DebugFinalMoveToNextStation()
        {
            RectTransform target = this._currentButton.transform as RectTransform;
        Vector2 targetPosition = this._rt.anchoredPosition + this._direction * 1000;
        float duration = Vector3.Distance(target.anchoredPosition, targetPosition) / this._speed;
        this._moveTween.Kill(false);
            this._moveTween = DOTween.To(
              () => { return this._rt.anchoredPosition; }
            , (value) => { this._rt.anchoredPosition = value; }
            , targetPosition
            , duration)
            .SetEase(Ease.Linear)
            .OnUpdate(() =>
            {
                float distance = 0;
                if (this._currentButton != null)
                {
                    RectTransform targetButton = this._currentButton.transform as RectTransform;
                    distance = Vector3.Distance(targetButton.anchoredPosition, this._rt.anchoredPosition);
                }

                if (this._currentButton != null && distance >= BUTTON_CLICK_TOLERANCE && !this._currentButton.IsComplete)
                {
                    this._currentButton.RailRoadButton.DoFailProcess(0.30f);
                    this._currentButton.RailRoadButton.PlayFailedEffect();
                }

                #region [2019-07-18規劃書][TIA_玩家操作進度/成敗目視性]判斷是否為地鐵->按按鈕->按鈕光效1.0秒後消失的階段 也就是在常態下，按鈕會在地鐵後面1.0秒提前亮起，並於亮起後的1.0秒後消失
                if (this._currentButton != null && distance <= BUTTON_CLICK_TOLERANCE && !this._currentButton.IsComplete)
                {
                    this._currentButton.RailRoadButton.ControllerButtonEffect(); // 2019-07-18規劃書][TIA_玩家操作進度/成敗目視性] 按鈕 按鈕角色動畫改為循序左右擺動
                }
                #endregion
                #region [2019-07-30規劃書][TIA_手把錯誤操作教學功能] 手把或體感裝置怎麼用的教學效果
                if (this._currentButton != null && distance <= BUTTON_CLICK_TOLERANCE * 4.20f && this._currentButton.RailRoadButton != null && this._currentButton.RailRoadButton.TIA_TutorialIcon != null && !this._currentButton.IsComplete)
                {
                    this._currentButton.RailRoadButton.TIA_TutorialIcon.GetComponent<TIATutorialIconCtrl>().CallTutorialTrainHint(this._rt.transform.position); // 2019-07-30規劃書][TIA_手把錯誤操作教學功能] 按鈕旁出現提示
                }
                #endregion
            });
        }

    /// <summary>
    /// Hover input: with drag input on and the current button incomplete, hovering _button within
    /// DRAG_INPUT_TOLERANCE (50 by default) completes the button with 0.10. This checks the proxy's
    /// IsComplete, whereas the click handler checks the RailRoadButton's.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (!this._allowDragInput)
        {
            return;
        }

        if (this._currentButton == null || this._currentButton.IsComplete)
        {
            return;
        }

        RectTransform target = this._currentButton.transform as RectTransform;
        float distance = Vector3.Distance(target.anchoredPosition, this._rt.anchoredPosition);
        if (distance > this.DRAG_INPUT_TOLERANCE)
        {
            return;
        }

        if (this._buttonInfo.IsHovered)
        {
            this._currentButton.RailRoadButton.DoSuccessProcess(0.10f);
            this._currentButton.RailRoadButton.PlaySuccessEffect(); // 2019-07-18規劃書][TIA_玩家操作進度/成敗目視性] 在玩家鍵 正確按鈕時 按鈕動畫
        }
    }

    /// <summary>
    /// Shared by the UI button, gamepad and motion events. A press farther than
    /// BUTTON_CLICK_TOLERANCE from the current button is ignored rather than counted as a miss;
    /// misses come only from the pass check in the tween.
    /// </summary>
    private void OnButtonClickHandler()
    {
        if (this._currentButton == null)
        {
            return;
        }

        if (this._currentButton.RailRoadButton.IsComplete)
        {
            return;
        }

        RectTransform target = this._currentButton.transform as RectTransform;
        float distance = Vector3.Distance(target.anchoredPosition, this._rt.anchoredPosition);
        if (distance <= this.BUTTON_CLICK_TOLERANCE)
        {
            this._currentButton.RailRoadButton.DoSuccessProcess(0.10f);
            this._currentButton.RailRoadButton.PlaySuccessEffect(); // 2019-07-18規劃書][TIA_玩家操作進度/成敗目視性] 在玩家鍵 正確按鈕時 按鈕動畫
        }
    }

    /// <summary>
    /// Returns the station after proxy, or null after the last one. A proxy that is not in the list
    /// gives IndexOf -1, so the first station is returned.
    /// </summary>
    private ProxyRailRoadButton GetNextProxyButton(ProxyRailRoadButton proxy)
    {
        int index = this._stations.IndexOf(proxy);
        index += 1;
        if (index >= this._stations.Count)
        {
            return null;
        }

        return this._stations[index];
    }

    public void PlayButtonFMODEvent()
    {
        // Plays the timed-tap event path from the default FMOD description as a one-shot.
        string path = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.TimedTapEvent;
        FMODAudioManager.Get().PlayOneShot(path);
    }

    #region Override Event
    /// <summary>
    /// Raises progress with this widget and then success, so a parent pattern receives both.
    /// </summary>
    public override void DoSuccessProcess()
    {
        base.DoSuccessProcess();
        if (this.OnProgressSuccessfulEvents != null)
        {
            this.OnProgressSuccessfulEvents(this);
        }

        if (this.OnSuccessfulEvents != null)
        {
            this.OnSuccessfulEvents();
        }
    }

    /// <summary>
    /// Left empty, so base failure handling never runs for the train itself.
    /// </summary>
    public override void DoFailProcess()
    {
    }
#endregion

    /// <summary>
    /// Returns the live list, so callers fill stations through it.
    /// </summary>
    public IList<ProxyRailRoadButton> Stations
    {
        get { return this._stations; }
    }

    public float Speed
    {
        get { return this._speed; }
        set { this._speed = value; }
    }

    public bool AllowDragInput
    {
        get { return this._allowDragInput; }
        set { this._allowDragInput = value; }
    }
}
