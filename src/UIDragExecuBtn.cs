/*
 * Lets the player drag an execution icon onto an enemy using the pointer, a gamepad stick or
 * motion-controller tilt. A drag starts in OnBeginDrag, from the EventSystem or a gamepad select
 * event. StartDragProcess then slows player time, shakes the button's parent, lights enemy
 * outlines and starts a countdown. While isEffectivelyDragging is true, OnDrag moves the icon and
 * casts a ray through it to find the nearest live enemy, switching outline effects as the target
 * changes, and LateUpdate adds motion-controller steering. OnEndDrag executes on a hit enemy and
 * then calls EndDragProcess, which restores time, position and visuals; the countdown in Update
 * can also call EndDragProcess without any execution.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Character.State.Pim;
using DG.Tweening;
using Ellerel.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Unity's EventSystem calls the three drag handlers for pointer drags, and the gamepad events call
/// the same handlers with null event data, so these handlers must not read their argument.
/// </summary>
public class UIDragExecuBtn : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {

    [SerializeField]
    Image executionImage;
    [SerializeField]
    Image remainingTimeImage;

    [SerializeField]
    public GameObject OutLineBG;

    /// <summary>
    /// Captured in Awake before any drag moves the icon; BackToOriPos tweens back to it after every
    /// drag.
    /// </summary>
    public Vector3 OriPosition;

    /// <summary>
    /// Counts down in real seconds from DRAGGIN_TIME; StartDragProcess resets it at the start of
    /// each drag.
    /// </summary>
    float remainingDraggingTime;

    /// <summary>
    /// The value 2 only holds until Start, which overwrites it from the parameter set.
    /// </summary>
    public float DRAGGIN_TIME = 2.0f;
    /// <summary>
    /// True from StartDragProcess until EndDragProcess; while it is false, OnDrag and OnEndDrag
    /// return at once and LateUpdate does not steer the icon.
    /// </summary>
    bool isEffectivelyDragging;
    public bool IsEffectivelyDragging { get { return isEffectivelyDragging; } }

    /// <summary>
    /// Joy-Con angles from the previous frame. LateUpdate refreshes them every frame, even when no
    /// drag is active, so the first steering delta covers only one frame.
    /// </summary>
    Vector3 _oldLeftJoyConAngle = Vector3.zero;
    Vector3 _oldRightJoyConAngle = Vector3.zero;
    /// <summary>
    /// Last stick-driven icon position and the frame it was computed in; -1 means no position has
    /// been computed yet.
    /// </summary>
    Vector3 preIconPosition;
    int preIconFrame = -1;

    /// <summary>
    /// Enemy under the icon on the previous OnDrag call. It is used to reset that enemy's outline
    /// when the icon leaves it and to pick the slower stick speed.
    /// </summary>
    EnemyCtrlPhase4 currentDragOnEnemy;

    /// <summary>
    /// When set, Update snaps the icon to this object every frame.
    /// </summary>
    public GameObject TutorialFollowObj;

    Button button;

    /// <summary>
    /// Whether the last boss-stage ray touched a "Boss" collider. Outline changes happen only when
    /// this flips, and PlayEndDragEffect clears it so the next drag starts fresh.
    /// </summary>
    private bool _isHitBoss03Ph03 = false;

    void Awake()
    {
        // Awake runs before Start, so DoEnable subscribes the gamepad events before the Button is
        // cached in Start; DoEnable therefore looks the Button up itself.
        OriPosition = gameObject.GetComponent<RectTransform>().position;
        DoEnable();
    }


    void Start() {
        button = GetComponent<Button>();

        remainingTimeImage.enabled = false;
        DRAGGIN_TIME = HamsterdamParameter.Instance.UsingParam.ExecutionIconDragTimer;

        if (SceneMenuMgr.Instance.ProgressPrototype) {
        }

        
    }

    internal void DoEnable()
    {
        // Lazy lookup because DoEnable can run from Awake before Start has set button.
        if (button == null)
        {
            button = GetComponent<Button>();
        }
        executionImage.color = button.colors.normalColor;
        remainingTimeImage.enabled = false;

        // Removing each handler before adding it keeps at most one subscription per event when
        // DoEnable runs repeatedly, since removing an absent delegate does nothing.
        GamepadController.OnKOIconSelect -= ControllerActiveKO;
        GamepadController.OnHoldingKOIcon -= ControllerHoldingKOIcon;
        GamepadController.OnKOTrigger -= ControllerTriggerKO;


        GamepadController.OnKOIconSelect += ControllerActiveKO;        
        GamepadController.OnHoldingKOIcon += ControllerHoldingKOIcon;
        GamepadController.OnKOTrigger += ControllerTriggerKO;
    }

    internal void DoDisable()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }
        // DoDisable also runs from OnDestroy. Destroyed Unity objects compare equal to null, so
        // these checks skip images that are already torn down.
        if (executionImage != null)
        {
            executionImage.color = button.colors.disabledColor;
        }
        if (remainingTimeImage != null)
        {
            remainingTimeImage.enabled = false;
        }

        GamepadController.OnKOIconSelect -= ControllerActiveKO;
        GamepadController.OnHoldingKOIcon -= ControllerHoldingKOIcon;
        GamepadController.OnKOTrigger -= ControllerTriggerKO;
    }

    private void OnDestroy()
    {
        // Unsubscribing here stops the static GamepadController events from calling into a
        // destroyed component.
        DoDisable();
        
    }
    /// <summary>
    /// Returns the screen point that drives both icon placement and raycasts. While the gamepad KO
    /// input is held or triggered, an idle stick returns the icon's current position, which keeps
    /// it where it is, including on an enemy it snapped to. A moving stick steps from
    /// preIconPosition. Otherwise the mouse position is returned.
    /// </summary>
    Vector3 GetInputPosition() {
        if (GamepadController.Get().GetInputController().HoldingKOIcon || GamepadController.Get().GetInputController().TriggerKO) {
            if (!IsUsingStickDragKOIcon()) {
                return transform.position;
            }
            // Later calls in the same frame return the step already taken.
            if (preIconFrame == Time.frameCount) {
                return preIconPosition;
            }
            // The stick moves the icon 15 pixels per frame over empty space and 10 over an enemy,
            // so aiming is finer over a target. For a stick at (0.5, 0) the icon moves 7.5 or 5
            // pixels.
            float speed = currentDragOnEnemy == null ? 15 : 10;
            float x = preIconPosition.x + GamepadController.Get().GetInputController().KOIconStickVector.x * speed;
            // Clamps keep the icon inside the screen. For example, at x = 1915 on a screen 1920
            // wide, a stick x of 1 at speed 15 gives 1930, which is clamped to 1920.
            x = x > Screen.width ? Screen.width : x;
            x = x < 0 ? 0 : x;
            float y = preIconPosition.y + GamepadController.Get().GetInputController().KOIconStickVector.y * speed;
            y = y > Screen.height ? Screen.height : y;
            y = y < 0 ? 0 : y;
            preIconPosition = new Vector3(x, y, 0);
            preIconFrame = Time.frameCount;
            return new Vector3(x, y, 0);
        }
        else {
            return Input.mousePosition;
        }
    }

    void ControllerActiveKO() {
        if (!this.gameObject.activeSelf) return;
        // When second execution is enabled and both a first and a stored execution exist, this
        // handler does not start a drag on the instance registered as dragExecuBtnCmp_2nd.
        if(PlayerCtrlPhase4.Instance.Enable2ndExecution && UIExecution.Instance.Have1stExecution &&UIExecution.Instance.HaveStoredExecution && UIExecution.Instance.dragExecuBtnCmp_2nd == this) { return; }
        OnBeginDrag(null);
    }

    public void OnBeginDrag(PointerEventData _EventData) {
        // No drag starts in double-tap or scribble execution modes, while a tutorial message is
        // shown, or while the player is already in the PimExecution state.
        if (SceneMenuMgr.Instance.DoubleTapToExecution) return;
        if (SceneMenuMgr.Instance.ScribbleToExecution) return;
        if (UITutorial.Instance.grp_Msg.activeSelf) return;
        if (PlayerCtrlPhase4.Instance.IsInState<PimExecution>()) {
            return;
        }
        StartDragProcess();
    }

	public void OnDrag(PointerEventData eventData) {
        if (!isEffectivelyDragging) return;
		if (SceneMenuMgr.Instance.DoubleTapToExecution) return;
        if (SceneMenuMgr.Instance.ScribbleToExecution) return;
        if (UITutorial.Instance.grp_Msg.activeSelf) return;

        gameObject.GetComponent<RectTransform>().pivot.Set(0, 0);
        // The icon is moved before raycasting because GetRaycastHitEnemyOnMouse casts through
        // GetInputPosition; with the stick, the same-frame cache makes that ray use the position
        // just placed.
        transform.position = GetInputPosition();

        EnemyCtrlPhase4 hittedEnemy = null;
        bool hitted = GetRaycastHitEnemyOnMouse(out hittedEnemy);
        // Staying on the same enemy holds its color-change effect at 1. Moving to another enemy,
        // or to none, resets the previous enemy to outline 1 and color change 0. A newly hit enemy
        // gets its color change on the next call, once it matches currentDragOnEnemy.
        if (hitted) {
            if (currentDragOnEnemy == hittedEnemy) {
                MaterialEffects MatEffects = currentDragOnEnemy.GetComponentInChildren<MaterialEffects>();
                MaterialEffect mat = MatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_COLOR_CHANGE_TEST);
                mat.SetProgressValue(1f);
                if (GamepadController.Get().GetInputController().HoldingKOIcon || GamepadController.Get().GetInputController().TriggerKO) {
                    if (IsUsingStickDragKOIcon()) {
                        // The stick-driven icon snaps to the enemy's screen point. preIconPosition
                        // is not updated here, so the next stick step starts from the last stepped
                        // point.
                        transform.position = GetEnemyToUIPosition(currentDragOnEnemy);
                    }
                }
                return;
            }
            else {
                if (currentDragOnEnemy != null) {
                    MaterialEffects MatEffects = currentDragOnEnemy.GetComponentInChildren<MaterialEffects>();
                    MaterialEffect mat = MatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
                    mat.SetProgressValue(1f);
                    mat = MatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_COLOR_CHANGE_TEST);
                    mat.SetProgressValue(0);
                }
                currentDragOnEnemy = hittedEnemy;
                if (GamepadController.Get().GetInputController().HoldingKOIcon || GamepadController.Get().GetInputController().TriggerKO) {
                    if (IsUsingStickDragKOIcon()) {
                        transform.position = GetEnemyToUIPosition(currentDragOnEnemy);
                    }
                }
            }
        }
        else {
            if (currentDragOnEnemy != null) {
                MaterialEffects MatEffects = currentDragOnEnemy.GetComponentInChildren<MaterialEffects>();
                MaterialEffect mat = MatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
                mat.SetProgressValue(1f);
                mat = MatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_COLOR_CHANGE_TEST);
                mat.SetProgressValue(0);
            }
            currentDragOnEnemy = null; ;
        }

        // The boss stage runs its own ray for "Boss"-tagged colliders. The boss outline is
        // switched only on a change: entering sets outline 0 and color change 1, and leaving
        // reverses both.
        if(GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE) {
            bool hitBoss03Ph03 = false;
            Ray ray = Camera.main.ScreenPointToRay(GetInputPosition());
            // The ray starts at the camera and follows the direction through the input point for
            // up to 1000 units, and RaycastAll returns every collider along it, not just the
            // first.
            RaycastHit[] hits = Physics.RaycastAll(Camera.main.transform.position, ray.direction, 1000.0f);
            foreach(RaycastHit hit in hits) {
                GameObject hitTarget = hit.collider.gameObject;
                if(hitTarget.tag == "Boss") {
                    hitBoss03Ph03 = true;
                }
            }

            if (_isHitBoss03Ph03 != hitBoss03Ph03) {
                if (!_isHitBoss03Ph03) {
                    _isHitBoss03Ph03 = true;
                    MaterialEffects mMatEffects = Boss003BeatUpPhaseCtrl.Get().Animator.GetComponentInChildren<MaterialEffects>();
                    MaterialEffect mMat = mMatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
                    mMat.SetProgressValue(0);
                    
                    mMat = mMatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_COLOR_CHANGE_TEST);
                    mMat.SetProgressValue(1f);
                }
                else {
                    _isHitBoss03Ph03 = false;
                    MaterialEffects mMatEffects = Boss003BeatUpPhaseCtrl.Get().Animator.GetComponentInChildren<MaterialEffects>();
                    MaterialEffect mMat = mMatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
                    mMat.SetProgressValue(1f);

                    mMat = mMatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_COLOR_CHANGE_TEST);
                    mMat.SetProgressValue(0);
                }
            }
        }
    }

    /// <summary>
    /// The stick counts as in use only when either axis is outside the ±0.2 dead zone. For example,
    /// (0.1, -0.15) is idle and (0.25, 0) is in use.
    /// </summary>
    bool IsUsingStickDragKOIcon() {
        return !(GamepadController.Get().GetInputController().KOIconStickVector.x > -0.2f && GamepadController.Get().GetInputController().KOIconStickVector.x < 0.2f
                 && GamepadController.Get().GetInputController().KOIconStickVector.y < 0.2f && GamepadController.Get().GetInputController().KOIconStickVector.y > -0.2f);
    }

    Vector3 GetEnemyToUIPosition(EnemyCtrlPhase4 _enemy) {
        // LARGE enemies are targeted at the "Face" rig and all other types at "Stomach"; z is
        // zeroed so the result matches the screen-space form of Input.mousePosition.
        string rigName = _enemy.EnemyType == eEnemyType.LARGE ? "Face" : "Stomach";
        Vector3 temp = Camera.main.WorldToScreenPoint(_enemy.RigDictionary.FindRigTransformByName(rigName).position);
        temp.z = 0;
        return temp;
    }

    void ControllerHoldingKOIcon() {
        if (!this.gameObject.activeSelf) return;
        // Holding the gamepad KO input drives the same path as a pointer drag, each time the event
        // fires.
        OnDrag(null);
    }

    void ControllerTriggerKO() {
        if (!this.gameObject.activeSelf) return;
        OnEndDrag(null);
    }

    /// <summary>
    /// Once the guards pass, a hit on a live enemy sets ContinuousExecutionCount to 1, runs
    /// Execution and spends the resource. In the boss stage, a ray through the icon that touches a
    /// "Boss" collider spends the resource and fires the boss execution event. EndDragProcess runs
    /// in every case that gets past the guards.
    /// </summary>
    public void OnEndDrag(PointerEventData _EventData) {
        if (!isEffectivelyDragging) return;
        if (SceneMenuMgr.Instance.DoubleTapToExecution) return;
        if (SceneMenuMgr.Instance.ScribbleToExecution) return;
        if (UITutorial.Instance.grp_Msg.activeSelf) return;

        EnemyCtrlPhase4 hittedEnemy = null;
        bool hitted = GetRaycastHitEnemyOnMouse(out hittedEnemy);
        if (hitted) {
            string txt = "Execu in Pim's state: " + PlayerCtrlPhase4.Instance.GetCurrentStateName();
            DebugTimeLinePanel.Get().CreateLabel(txt,0).SetWidth(50).SetBGColor(Color.green);

            PlayerCtrlPhase4.Instance.ContinuousExecutionCount = 1;
            PlayerCtrlPhase4.Instance.Execution(hittedEnemy, this.gameObject);
            UIKOResource.Instance.RunOutResourceByExecution(this.gameObject);
        }
        if(GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE) {
            bool hitBoss03Ph03 = false;
            Ray ray = Camera.main.ScreenPointToRay(GetInputPosition());
            RaycastHit[] hits = Physics.RaycastAll(Camera.main.transform.position, ray.direction, 1000.0f);
            foreach (RaycastHit hit in hits) {
                GameObject hitTarget = hit.collider.gameObject;
                if (hitTarget.tag == "Boss") {
                    hitBoss03Ph03 = true;
                }
            }
            if (hitBoss03Ph03) {
                UIKOResource.Instance.RunOutResourceByExecution(this.gameObject);
                PlayerCtrl3rdBossFightExt ph3Ctrl = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>();
                if (ph3Ctrl != null) {
                    // TryInvoke is reached only when the player has a PlayerCtrl3rdBossFightExt
                    // component.
                    ph3Ctrl.Boss03Ph03ExecutionEvent.TryInvoke();
                }
            }
        }

        EndDragProcess();
    }

    /// <summary>
    /// The DOTween move runs in world space over duration seconds; ScaleBtn(true) pairs with the
    /// ScaleBtn(false) call in StartDragProcess.
    /// </summary>
    public void BackToOriPos(float duration = 0.2f)
    {
         gameObject.GetComponent<RectTransform>().transform.DOMove(OriPosition, duration);
        UIExecution.Instance.ScaleBtn(true);
    }
    void Update()
    {
        // remainingTimeImage is enabled only between StartDragProcess and EndDragProcess, so its
        // enabled flag gates the countdown.
        if (remainingTimeImage.enabled)
        {
            UpdateRemainingTime();
        }
        // Update runs before LateUpdate, so motion steering during a drag still adds to this
        // followed position.
        if (this.TutorialFollowObj != null) { transform.position = TutorialFollowObj.transform.position; }
    }

    /// <summary>
    /// Steers the icon by the change in Joy-Con angle since the last frame. In the default method,
    /// a z angle change from 0.10 to 0.11 gives x = -0.01, which moves the icon -25 pixels; a y
    /// change of -0.015 gives z = 0.01, which adds +25 pixels horizontally.
    /// </summary>
    void LateUpdate() {
        if (!isEffectivelyDragging) {
            _oldLeftJoyConAngle = MotionController.Get().LeftJoyConAngle;
            _oldRightJoyConAngle = MotionController.Get().RightJoyConAngle;
            return;
        }
        Vector3 deltaScreenPos = transform.position;

        float x = 0;
        float y = 0;
        float z = 0;
        
        Vector3 leftAngle = MotionController.Get().LeftJoyConAngle;
        Vector3 rightAngle = MotionController.Get().RightJoyConAngle;

        Vector3 curAngle = Vector3.zero;
        Vector3 oldAngle = Vector3.zero;

        float leftMag = MotionController.Get().LeftJoyConAngularVelocity.magnitude;
        float rightMag = MotionController.Get().RightJoyConAngularVelocity.magnitude;

        // The controller rotating faster steers the icon, and on equal speed the right one is
        // used.
        curAngle = leftMag > rightMag ? leftAngle : rightAngle;
        oldAngle = leftMag > rightMag ? _oldLeftJoyConAngle : _oldRightJoyConAngle;

        if (MotionController.Get().IsDefaultMethod) {
            x = -(curAngle.z - oldAngle.z);
            y = (curAngle.x - oldAngle.x);
            z = -(curAngle.y - oldAngle.y) / 1.5f;
        }
        else {
            x = (curAngle.x - oldAngle.x);
            y = (curAngle.z - oldAngle.z);
        }

        
        deltaScreenPos.x += (x + z) * 2500f;
        deltaScreenPos.y += y * 2700f;

        transform.position = deltaScreenPos;

        // Angles are stored after the move so the next delta covers exactly one frame.
        _oldLeftJoyConAngle = MotionController.Get().LeftJoyConAngle;
        _oldRightJoyConAngle = MotionController.Get().RightJoyConAngle;
    }

    private void UpdateRemainingTime()
    {
        // Unscaled time keeps the countdown at real speed while SetPlayerTimeScale slows play. For
        // example, with DRAGGIN_TIME 2, after 0.5 s the remaining time is 1.5 and the fill is
        // 0.75.
        remainingDraggingTime -= Time.unscaledDeltaTime;
        float ratio = Mathf.Clamp01(remainingDraggingTime / DRAGGIN_TIME);
        remainingTimeImage.fillAmount = ratio;

        if (remainingDraggingTime <= 0f)
        {
            // Timing out ends the drag without calling OnEndDrag, so no execution happens;
            // isEffectivelyDragging becomes false, so a later OnEndDrag returns at once.
            EndDragProcess();
        }
    }

    /* return true if the enemy IK found */
    bool GetRaycastHitEnemyOnMouse(out EnemyCtrlPhase4 hittedEnemy) {
        // A hit is kept only if its collider name starts with "BodyCollider" or "HeadCollider" and
        // it has a parent EnemyCtrlPhase4 tagged "EnemyNPC" that is not dead.
        hittedEnemy = null;
        Ray ray = Camera.main.ScreenPointToRay(GetInputPosition());
        RaycastHit[] hits = Physics.RaycastAll(Camera.main.transform.position, ray.direction, 1000.0f);

        IList<RaycastHit> rayCastHitList = hits.ToList();
        IList<RaycastHit> removeList = new List<RaycastHit>();
        foreach (RaycastHit hit in rayCastHitList)
        {
            GameObject hitTarget = hit.collider.gameObject;
            if (!hitTarget.name.StartsWith("BodyCollider") && !hitTarget.name.StartsWith("HeadCollider"))
            {
                removeList.Add(hit);
                continue;
            }
            EnemyCtrlPhase4 enemyCtrl = hitTarget.GetComponentInParent<EnemyCtrlPhase4>();
            if (enemyCtrl == null)
            {
                removeList.Add(hit);
                continue;
            }
            if (enemyCtrl.gameObject.tag != "EnemyNPC")
            {
                removeList.Add(hit);
                continue;
            }
            if(enemyCtrl.IsDead)
            {
                removeList.Add(hit);
                continue;
            }
        }
        // Rejected hits are removed after the loop, since changing a list while a foreach
        // enumerates it throws.
        foreach (RaycastHit hit in removeList)
        {
            rayCastHitList.Remove(hit);
        }

        if (rayCastHitList.Count == 0)
            return false;

        
        // Among the kept hits, the one whose hit point lies closest to the player, not the camera,
        // wins; with <=, a tie goes to the later hit.
        Vector3 pivotPosition = PlayerCtrlPhase4.Instance.transform.position;
        var dist = float.MaxValue;
        foreach (RaycastHit hit in rayCastHitList)
        {
            var x = Vector3.Distance(pivotPosition, hit.point);
            if (x <= dist)
            {
                dist = x;
                hittedEnemy = hit.collider.GetComponentInParent<EnemyCtrlPhase4>();
            }
        }
        return true;
    }


    void StartDragProcess() {
        // The angles are snapshotted at this point so LateUpdate's first delta during the drag
        // starts from this frame.
        isEffectivelyDragging = true;

        _oldLeftJoyConAngle = MotionController.Get().LeftJoyConAngle;
        _oldRightJoyConAngle = MotionController.Get().RightJoyConAngle;

        Timer.SetPlayerTimeScale(HamsterdamParameter.Instance.UsingParam.ExecutionDraggingTimeScale);

        UIExecution.Instance.ScaleBtn(false);
        // Stopping before starting keeps only one BtnJump loop running if a drag begins again.
        StopCoroutine("BtnJump");
        StartCoroutine("BtnJump");
        PlayBeginDragEffect();
        Ellerel.Utility.CameraPanningInDragging.Get().Activate();

        remainingTimeImage.enabled = true;

        OutLineBG.SetActive(false);

        remainingDraggingTime = DRAGGIN_TIME;

        FMODAudioDescription audioDesc = FMODAudioManager.GetDefaultDesc();
        FMODAudioManager.Get().PlayOneShot(audioDesc.CoreCombatFMODParams.KoButtonMoveEvent);

        LocatorManager.Get().DoDraggingExecutionTween();

        // HP bars show for every enemy during the drag; EndDragProcess hides them again.
        foreach (EnemyCtrlPhase4 enemy in PrototypePhase4Manager.Instance.LstEnemySet)
        {
            enemy.HPBarVisible(true);
        }

        // Stick movement starts from wherever the icon currently is.
        preIconPosition = transform.position;
    }

    public void EndDragProcess()
    {
        // BtnJump moves the parent's local position, and stopping it midway could leave the parent
        // offset, so the parent is put back at UIExecution's stored position.
        RectTransform rect = this.gameObject.transform.parent.GetComponent<RectTransform>();
        rect.anchoredPosition = UIExecution.Instance.OriParentWinPosition;

        isEffectivelyDragging = false;
        BackToOriPos(0.2f);

        Timer.SetPlayerTimeScale(1f);

        StopCoroutine("BtnJump");
        PlayEndDragEffect();
        Ellerel.Utility.CameraPanningInDragging.Get().Deactivate();

        remainingTimeImage.enabled = false;

        OutLineBG.SetActive(true);

        foreach (EnemyCtrlPhase4 enemy in PrototypePhase4Manager.Instance.LstEnemySet)
        {
            enemy.HPBarVisible(false);
        }

        // After hiding all bars, the bar of CurrentEnemyInA is shown again if that enemy is alive;
        // its blocking icon is shown again when ToBlockingState is set but IsInBlockingEnter is
        // not.
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null &&
            !PrototypePhase4Manager.Instance.CurrentEnemyInA.IsDead)
        {
            PrototypePhase4Manager.Instance.CurrentEnemyInA.HPBarVisible(true);

            if (PrototypePhase4Manager.Instance.CurrentEnemyInA.AM.GetBool(HashIDs.ToBlockingState)
                && !PrototypePhase4Manager.Instance.CurrentEnemyInA.AM.GetBool(HashIDs.IsInBlockingEnter))
                PrototypePhase4Manager.Instance.CurrentEnemyInA.SetBlockingIconVisible(true);

        }

        FMODAudioDescription audioDesc = FMODAudioManager.GetDefaultDesc();
        FMODAudioManager.Get().PlayOneShot(audioDesc.CoreCombatFMODParams.KoButtonReturnEvent);
        LocatorManager.Get().ResetDraggingExecutionTween();
    }

    void PlayBeginDragEffect() {
        // Starts the outline effect on each enemy, and on the boss in the boss stage, so they are
        // highlighted as candidates.
        foreach (EnemyCtrlPhase4 enemy in PrototypePhase4Manager.Instance.LstEnemySet) {
            MaterialEffects MatEffects = enemy.GetComponentInChildren<MaterialEffects>();
            MaterialEffect mat = MatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
            mat.PlaySimpleForward(float.MinValue);
        }

        if(GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE) {
            MaterialEffects mMatEffects = Boss003BeatUpPhaseCtrl.Get().Animator.GetComponent<MaterialEffects>();
            MaterialEffect mMat = mMatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
            mMat.PlaySimpleForward(float.MinValue);
        }
    }
    public void PlayEndDragEffect() {
        BlackCornerEffect.Hide();
        // Clearing this flag means the next drag detects entering the boss again.
        _isHitBoss03Ph03 = false;
        foreach (EnemyCtrlPhase4 enemy in PrototypePhase4Manager.Instance.LstEnemySet) {
            // Null entries are skipped, so enemies removed from the set do not stop the reset of
            // the others.
            if(enemy == null) { //enemy null check.
                continue;
            }
            MaterialEffects MatEffects = enemy.GetComponentInChildren<MaterialEffects>();
            MaterialEffect mat = MatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
            mat.ResetMaterial();
            mat = MatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_COLOR_CHANGE_TEST);
            mat.ResetMaterial();
        }

        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE) {
            MaterialEffects mMatEffects = Boss003BeatUpPhaseCtrl.Get().Animator.GetComponent<MaterialEffects>();
            MaterialEffect mMat = mMatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
            mMat.ResetMaterial();
            mMat = mMatEffects.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_COLOR_CHANGE_TEST);
            mMat.ResetMaterial();
        }
    }
    /// <summary>
    /// Shakes the button's parent through six 2-pixel offsets, then returns it to its start. It
    /// then restarts itself, so it loops until StopCoroutine("BtnJump"); each 0.001 s wait lasts at
    /// least one frame.
    /// </summary>
    IEnumerator BtnJump()
    {
        RectTransform TheBtn = this.gameObject.transform.parent.GetComponent<RectTransform>();
        Vector3 NowPOS = TheBtn.localPosition;
        float sec = 0.001f;

        TheBtn.localPosition = NowPOS + new Vector3(-2.0f, 2.0f, 0f);
        yield return new WaitForSeconds(sec);

        TheBtn.localPosition = NowPOS + new Vector3(2.0f, -2.0f, 0f);
        yield return new WaitForSeconds(sec);

        TheBtn.localPosition = NowPOS + new Vector3(0f, 2.0f, 0f);
        yield return new WaitForSeconds(sec);

        TheBtn.localPosition = NowPOS + new Vector3(-2.0f, -2.0f, 0f);
        yield return new WaitForSeconds(sec);

        TheBtn.localPosition = NowPOS + new Vector3(0f, -2.0f, 0f);
        yield return new WaitForSeconds(sec);

        TheBtn.localPosition = NowPOS + new Vector3(2.0f, 2.0f, 0f);
        yield return new WaitForSeconds(sec);

        TheBtn.localPosition = NowPOS;

        // Restarting by name keeps the loop stoppable with StopCoroutine("BtnJump").
        StartCoroutine("BtnJump");
    }
}
