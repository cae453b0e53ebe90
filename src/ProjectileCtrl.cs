/*
 * Runs a brick projectile through a throw phase and a kick phase. Throw reparents and spins it
 * toward Pim_locator, and Update calls HitPimm within 10 units to damage the player and queue the
 * next enemy attack. In the kick phase, OpenArrow starts slow motion and an aiming arrow, finger
 * drags pick arrEnemy[0] or arrEnemy[2], and finger release calls BeBreak. BeBreak hands the brick
 * to the player's kick. BeKick then flies it to the enemy's head, where Update applies damage
 * within 2 units. bCanRotation, IsKickNow and TargetPosition link these steps across frames.
 */
using UnityEngine;
using DG.Tweening;
using Lean;

public class ProjectileCtrl : MonoBehaviour
{

    /// <summary>
    /// Set by Throw and cleared by HitPimm and BeKick; gates both the spin and the hit-player
    /// distance check in Update.
    /// </summary>
    private bool bCanRotation = false;
    public EnemyCtrlPhase4 Enemy;
    public TextMesh txt_Distance;
    public Vector3 TargetPosition;
    /// <summary>
    /// Keeps BeBreak from registering the same brick twice; Throw resets it.
    /// </summary>
    protected bool IsBreak = false;
    private bool IsKickNow = false;
    /// <summary>
    /// Accumulated spin angle. For example, with speed 600 at 60 fps it drops by 10 degrees each
    /// frame.
    /// </summary>
    private float delta = 0f;
    public float speed = 600;

    public GameObject win_Arrow;
    public GameObject pic_Arrow;
    private bool IsDragArrow = false;
    /// <summary>
    /// Screen point given to OpenArrow that drag directions are measured from.
    /// </summary>
    private Vector2 OriPos;
    private Vector2 targetDir;
    /// <summary>
    /// Last enemy chosen by dragging; compared each drag so outline effects replay only when the
    /// choice changes.
    /// </summary>
    private EnemyCtrlPhase4 TargetEnemy;

    #region inputs

    /// <summary>
    /// Paired with OnDisable, so a disabled or destroyed projectile stops receiving global finger
    /// events.
    /// </summary>
    protected virtual void OnEnable()
    {
        // Hook into the global events
        LeanTouch.OnFingerUp += OnFingerUp;
        LeanTouch.OnFingerDrag += OnFingerDrag;
    }

    protected virtual void OnDisable()
    {
        // Unhook from the global events
        LeanTouch.OnFingerUp  -=  OnFingerUp;
        LeanTouch.OnFingerDrag  -=  OnFingerDrag;
    }

    #endregion
    
    void Start()
    {
        // The arrow UI is looked up under UIThrowBtn only in this scene; elsewhere the assigned
        // field values are used as they are.
        if (Application.loadedLevelName == "CoreMechanicPhase_POSD")
        {
            win_Arrow = UIThrowBtn.Instance.gameObject.transform.Find("win_Arrow").gameObject;
            pic_Arrow = win_Arrow.transform.Find("pic_Arrow").gameObject;
        }

    }

    #region Functions
    public void Throw()
    {
        IsBreak = false;               
        this.gameObject.transform.parent = LocatorManager.Get().GetLocator(eLocatorType.PROJETILE_ROOT);
        this.gameObject.GetComponentInChildren<TrailRenderer>().enabled = true;
        OpenRotate(true);
        // Stays true while the brick is in flight; HitPimm and BeKick clear it.
        BrickDetect.Instance.IsThrowBrickNow = true;

        ChainMgrPhase4.Instance.ChainTimeOutDisable();         


        // Captured once at throw time, so the Update distance check uses this fixed point even if
        // the locator moves later.
        TargetPosition = GameObject.Find("Pim_locator").transform.position;
    }

    public void OpenRotate(bool open)
    {
        this.bCanRotation = open;
    }

    public void HitPimm()
    {
        UIExecution.Instance.EnableDragExecuBtn();
        PlayerCtrlPhase4.Instance.GetHit(Enemy, ePimmGetHitType.BRICK_GET_HIT);        
        PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(HamsterdamParameter.Instance.UsingParam.BrickAtkDamage,0);
        
        OpenRotate(false);
        BrickDetect.Instance.IsThrowBrickNow = false;

        var proto = PrototypePhase4Manager.Instance;

        // With no enemy in A, waiting is stopped and the next outer enemy attack is called after 1
        // second; otherwise the enemy in A loses its push-counter and winds up.
        if (proto.CurrentEnemyInA == null)
        {
            proto.StopWaitingNextEnemyAttack();

            this.SetDelayCall(
                1f,
                proto.CallNextOuterEnemyAttack_Delay);
        }
        else
        {
            proto.CurrentEnemyInA.IsAbleToPushCounterInA  = false;
            proto.CurrentEnemyInA.RegularWindUp();                                    
        }   

        
        // Destruction also runs OnDisable, which unhooks the finger handlers.
        Destroy(this.gameObject);
    }

    public void BeBreak()
    {
        if (PrototypePhase4Manager.Instance.IsGameEnd)
            return;

        if (IsBreak)
            return;
        IsBreak = true;

        // Untagging drops the brick from tag-based searches before BrickDetect tracks it and the
        // player kicks it toward Enemy.
        this.gameObject.tag = "Untagged";
        BrickDetect.Instance.LstProjectileObj.Add(this);

        PlayerCtrlPhase4.Instance.KickProjectile(Enemy);
    }

    public void BeBreak(EnemyCtrlPhase4 target)
    {
        Enemy = target;
        // Without a chosen target, the ProjectileThrower enemy is used, so BeKick has an Enemy to
        // aim at.
        if (Enemy == null)
        {
            Enemy = GameObject.Find("ProjectileThrower").GetComponent<EnemyCtrlPhase4>();
        }
        BeBreak();
    }

    public void BeKick()
    {

        //Kick Brick REGULAR_ATK
        ChainMgrPhase4.Instance.AddChain(eExecutionPointType.REGULAR_ATK);




        BrickDetect.Instance.IsThrowBrickNow = false;
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null)
        {
            PrototypePhase4Manager.Instance.CurrentEnemyInA.RegularWindUp();
        }
        OpenRotate(false);
        // The animator, trail and running tweens are stopped so they don't fight the flight tween;
        // DOKill(false) stops them without completing them.
        this.gameObject.GetComponent<Animator>().enabled = false;
        this.gameObject.GetComponentInChildren<TrailRenderer>().enabled = false;
        this.gameObject.transform.DOKill(false);

        // TargetPosition is set to the head on the next lines, before the delayed call runs, so
        // DoFlyToEnemy already tweens toward the head.
        Invoke("DoFlyToEnemy", 0.01f);
        Transform head = Enemy.RigDictionary.FindRigTransformByName("Head");
        TargetPosition = head.position;


        // Turns on the arrival check in Update.
        IsKickNow = true;
    }

    private void DoFlyToEnemy()
    {
        // Teleports to the player's left foot, then tweens to the target over 0.2 seconds.
        this.gameObject.transform.position = PlayerCtrlPhase4.Instance.GetComponentInChildren<RigDictionary>().FindRigTransformByName("LeftFoot").position;
        this.gameObject.transform.DOMove(TargetPosition, 0.2f);
    }
    #endregion

    #region Monobehaviour
    void Update()
    {
        if (bCanRotation == true)
        {
            delta -= Time.deltaTime * speed;
            transform.localRotation = Quaternion.Euler(delta, 0, 0);

            float d = Vector3.Distance(transform.position, TargetPosition);
            if (d < 10f)
            {
                HitPimm();
            }
        }

        if (IsKickNow == true)
        {
            txt_Distance.text = string.Empty;
            // The DOMove ends exactly at TargetPosition, so this 2-unit check is reached as the
            // tween finishes.
            if (Vector3.Distance(transform.position, TargetPosition) < 2f)
            {        
                UIExecution.Instance.EnableDragExecuBtn();         
                IsKickNow = false;
                int damage = HamsterdamParameter.Instance.UsingParam.BrickAtkDamage;
                // An enemy parented at the D_1 locator takes no HP loss but still plays its
                // get-hit animation.
                if (Enemy.transform.parent.gameObject.transform != LocatorManager.Get().GetLocator(eLocatorType.D_1))
                {

                    // Passed by ref, so the special ability check can change damage before it is
                    // applied.
                    Enemy.SpecialAbilityCheck(eEnemyType.LARGE, ref damage);
                    Enemy.EnemyHPCtrl.ReduceHP(damage, 0);
                }
                Enemy.AM.SetBool(HashIDs.ToGetHit, true);

                #region Require Enemy Next Attack ▼                
                var proto = PrototypePhase4Manager.Instance;

                if (proto.CurrentEnemyInA == null)
                {
                    proto.StopWaitingNextEnemyAttack();


                    // The next attack is not scheduled when this hit leaves the enemy at 0 HP and
                    // it is the only enemy in LstEnemySet.
                    if (!(Enemy.EnemyHPCtrl.NowHP == 0 && proto.LstEnemySet.Count == 1))
                    {
                        this.SetDelayCall(
                            1f,
                            proto.CallNextOuterEnemyAttack_Delay);
                    }
                }
                else
                {
                    proto.CurrentEnemyInA.IsAbleToPushCounterInA = false;
                }
                #endregion              

                AudioManager.Get().PlayRndHitSound();
                Destroy(this.gameObject);
            }
        }
    }
    #endregion


    public void OpenArrow(Vector2 _OriPos)
    {

        // Slow motion with factor 0 holds the action while the player aims.
        PrototypePhase4Manager.Instance.EnableSlowMotion(this, 0f);

        win_Arrow.SetActive(true);

        Vector3 pos = Camera.main.WorldToScreenPoint(this.gameObject.transform.position);
        // z is zeroed so the screen point can be used as the UI arrow's position.
        pos.z = 0;
        pic_Arrow.GetComponent<RectTransform>().position = pos;

        OriPos = _OriPos;
        IsDragArrow = true;
    }

    public void OnFingerDrag(LeanFinger finger)
    {
        //Projecttile OriPos
        if(IsDragArrow == true)
        {
            // The direction runs from the finger back to the origin, like a slingshot. Angle to +x
            // is 0 to 180, and sign gives the half-plane. For example, a finger straight below the
            // origin gives angle 90 and sign 1, so the arrow points up at +90.
            targetDir = OriPos - finger.ScreenPosition;
            Vector2 vecForward = new Vector2(1, 0);

            float angle = Vector2.Angle(targetDir, vecForward);

            float sign = (finger.ScreenPosition.y - OriPos.y >= 0) ? -1 : 1;

            // A finger right of or level with the origin picks arrEnemy[0], and left picks
            // arrEnemy[2]. The pick gets the color-change outline, and the other enemy, if
            // present, gets the plain outline.
            if (finger.ScreenPosition.x - OriPos.x >= 0)
            {
                if (TargetEnemy != PrototypePhase4Manager.Instance.arrEnemy[0])
                {
                    TargetEnemy = PrototypePhase4Manager.Instance.arrEnemy[0];
                    MaterialEffects ME_Target = TargetEnemy.GetComponentInChildren<MaterialEffects>();
                    MaterialEffect ME_Temp = ME_Target.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_COLOR_CHANGE_TEST);                    
                    ME_Temp.PlaySimpleForward(float.MinValue);

                    if (PrototypePhase4Manager.Instance.arrEnemy[2] != null)
                    {
                        ME_Target = PrototypePhase4Manager.Instance.arrEnemy[2].GetComponentInChildren<MaterialEffects>();
                        ME_Temp = ME_Target.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
                        ME_Temp.PlaySimpleForward(float.MinValue);
                    }
                }
            }
            else
            {
                if(TargetEnemy != PrototypePhase4Manager.Instance.arrEnemy[2])
                {
                    TargetEnemy = PrototypePhase4Manager.Instance.arrEnemy[2];
                    
                    MaterialEffects ME_Target = TargetEnemy.GetComponentInChildren<MaterialEffects>();
                    MaterialEffect ME_Temp = ME_Target.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_COLOR_CHANGE_TEST);                    
                    ME_Temp.PlaySimpleForward(float.MinValue);

                    if (PrototypePhase4Manager.Instance.arrEnemy[0] != null)
                    {
                        ME_Target = PrototypePhase4Manager.Instance.arrEnemy[0].GetComponentInChildren<MaterialEffects>();
                        ME_Temp = ME_Target.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
                        ME_Temp.PlaySimpleForward(float.MinValue);
                    }
                }
                
                
            }

            pic_Arrow.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, sign * angle);
        }
    }

    public void OnFingerUp(LeanFinger finger)
    {
        if(IsDragArrow == true)
        {
            win_Arrow.SetActive(false);

            PrototypePhase4Manager.Instance.DisableSlowMotion(this);
                        
            // Breaks toward the last picked enemy, then resets the outlines on both side slots.
            BeBreak(TargetEnemy);

            if(PrototypePhase4Manager.Instance.arrEnemy[0] != null)
            {                
                MaterialEffects ME_Target = PrototypePhase4Manager.Instance.arrEnemy[0].GetComponentInChildren<MaterialEffects>();
                MaterialEffect ME_Temp = ME_Target.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
                ME_Temp.ResetMaterial();
            }

            if (PrototypePhase4Manager.Instance.arrEnemy[2] != null)
            {
                MaterialEffects ME_Target = PrototypePhase4Manager.Instance.arrEnemy[2].GetComponentInChildren<MaterialEffects>();
                MaterialEffect ME_Temp = ME_Target.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_TEST);
                ME_Temp.ResetMaterial();
            }

        }
    }
}
