/*
 * Drives the buttons that let the player throw or parry a winding-up enemy. OpenThrowBtn records
 * the enemy in slot idx. It then either shows that slot's head button or, in drag mode, arms the
 * arrow so that a drag ending in the effect area fires the same handler. ClickEnemy maps the
 * pressed button back to its slot and checks that the player and the enemy can act. It then sets
 * the manager's current target, hands the enemy to PlayerCtrlPhase4 as a throw or a parry, hides
 * the button and disarms the drag. OnEnable wires the listeners, OnDisable strips them, and a
 * separate button toggles auto attack.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIThrowBtn : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a later instance replaces it.
    /// </summary>
    public static UIThrowBtn Instance { get; private set; } = null;

    /// <summary>
    /// Its length bounds the loops in OnEnable, OnDisable and CloseAllBtn, so btn_EnemyHead and
    /// btn_EnemyBody must be at least as long.
    /// </summary>
    public GameObject[] btn_Enemy;

    /// <summary>
    /// Holds the last enemy passed to OpenThrowBtn.
    /// </summary>
    public EnemyCtrlPhase4 CurrentWindUpEnemy;

    public GameObject btn_AutoAttack;
    public Text txt_AutoAttack;

    public GameObject[] btn_EnemyHead;
    public GameObject[] btn_EnemyBody;

    /// <summary>
    /// Slot array of ten, indexed by the same idx as the button arrays; a slot keeps its enemy
    /// until it is overwritten.
    /// </summary>
    private EnemyCtrlPhase4[] enemies = null;

    /// <summary>
    /// Set by SetEnemyBtn; OpenEnemyBtn dereferences it, so SetEnemyBtn has to run first.
    /// </summary>
    GameObject CurrentEnemyBtn;

    private void Awake()
    {
        Instance = this;
        enemies = new EnemyCtrlPhase4[10];
    }

    protected virtual void OnEnable()
    {
        for (int i = 0; i < btn_Enemy.Length; ++i)
        {
            // Copying the element into a fresh local on each iteration gives each lambda its own
            // button; capturing i instead would leave every handler with the loop's final value.
            var btn= btn_Enemy[i];
            btn_Enemy[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                ClickEnemy(btn);
            });

            var btnHead = btn_EnemyHead[i];
            btn_EnemyHead[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                ClickEnemyBtn(btnHead);
            });

            var btn1 = btn_EnemyHead[i];
            btn_EnemyBody[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                ClickEnemyBtn(btn1);
            });
        }

        btn_AutoAttack.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickAutoAttack(btn_AutoAttack);
        });
    }
    /// <summary>
    /// RemoveAllListeners clears the handlers added in OnEnable, so a disable and enable cycle does
    /// not stack duplicate handlers.
    /// </summary>
    protected virtual void OnDisable()
    {
        for (int i = 0; i < btn_Enemy.Length; ++i)
        {
            btn_Enemy[i].GetComponent<Button>().onClick.RemoveAllListeners();
            btn_EnemyHead[i].GetComponent<Button>().onClick.RemoveAllListeners();
            btn_EnemyBody[i].GetComponent<Button>().onClick.RemoveAllListeners();
        }

        btn_AutoAttack.GetComponent<Button>().onClick.RemoveAllListeners();
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    public void SetEnemyBtn(int idx,EnemyCtrlPhase4 enemy)
    {
        CurrentEnemyBtn = btn_EnemyHead[idx];;
    }

    public void OpenEnemyBtn(bool open)
    {
        CurrentEnemyBtn.SetActive(open);
    }

    private void ClickEnemyBtn(GameObject btn)
    {
    }

    public void OpenThrowBtn(int idx,EnemyCtrlPhase4 enemy)
    {
        // idx must be below 10 and within the head and body button arrays.
        enemies[idx] = enemy;
        CurrentWindUpEnemy = enemy;

        // In drag mode no head button is shown; a drag that ends in the effect area calls
        // ClickEnemy with the head button at idx, which resolves to this enemy.
        if(TestUIDraggedArrow.Get().DebugUseThisToThrowEnemy)
        {
            TestUIDraggedArrow.Get().Activate();

            // Replaces any previous drag callback; the lambda captures idx, so the drag resolves
            // to whatever enemy occupies that slot when it fires.
            TestUIBouncyDrag.EndDragInEffectAreaEvent = () =>
            {
                ClickEnemy(btn_EnemyHead[idx]);
            };
        }
        else
        {
            btn_EnemyHead[idx].SetActive(true);

            // With NewHitBox on, both the head and body images are drawn at half alpha.
            if (SceneMenuMgr.Instance.NewHitBox)
            {
                btn_EnemyHead[idx].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                btn_EnemyBody[idx].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);

            }
        }

    }

    private void ClickEnemy(GameObject btn)
    {
        // Presses are ignored while the player is in the hurt state.
        if(PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimGetHurt>())
        {
            Debug.Log("Pim is in PimGetHurt, return");
            return;
        }
        int idx = 0;
        // Resolves the slot. A button found at index 3 in the head array and absent from the body
        // array gives idx 3. A button in neither array falls back to slot 0.
        idx = (btn_EnemyHead.IndexOf(btn) == -1) ? idx : btn_EnemyHead.IndexOf(btn);
        idx = (btn_EnemyBody.IndexOf(btn) == -1) ? idx : btn_EnemyBody.IndexOf(btn);
        EnemyCtrlPhase4 moveEnemy = enemies[idx];

        // Enemies that cannot be countered right now are ignored, and the button stays shown.
        if (! moveEnemy.IsAbleToBeCounter)
        {
            return;
        }

        PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(moveEnemy);

        // Incremented before the comparison below, so the first throw is compared as 1.
        PrototypePhase4Manager.Instance.AccuThrowEnemy += 1;

        moveEnemy.IsInAttackAct = false;

        // Def-state enemies are thrown with ThrowB whether or not the count has reached
        // TotalThrowEnemy, and Inner-state enemies are parried with ParryA. Any other state only
        // logs. Each handled case first clears the animator's Resume flag.
        if (PrototypePhase4Manager.Instance.AccuThrowEnemy < PrototypePhase4Manager.Instance.TotalThrowEnemy
            && moveEnemy.NowLocatorState == eEnemyLocatorStatePh4.Def)
        {
            moveEnemy.AM.SetBool(HashIDs.Resume, false);
            PlayerCtrlPhase4.Instance.ThrowB(moveEnemy);
        }
        else if (moveEnemy.NowLocatorState == eEnemyLocatorStatePh4.Def)
        {
            moveEnemy.AM.SetBool(HashIDs.Resume, false);
            PlayerCtrlPhase4.Instance.ThrowB(moveEnemy);
        }
        else if (moveEnemy.NowLocatorState == eEnemyLocatorStatePh4.Inner)
        {
            moveEnemy.AM.SetBool(HashIDs.Resume, false);
            PlayerCtrlPhase4.Instance.ParryA(moveEnemy);
        }
        else
        {
            Debug.Log("What");
        }

        // Only the head button is hidden; the body button's active state is left as it was.
        btn_EnemyHead[idx].SetActive(false);

        // Disarms drag mode so that a later drag end cannot fire this handler for the slot again.
        TestUIBouncyDrag.EndDragInEffectAreaEvent = null;
        TestUIDraggedArrow.Get().Deactive();
        Lean.LeanTouch.FingerTapSkipOnce = true;
    }

    /// <summary>
    /// Hides every head button and disarms drag mode; null head slots are skipped.
    /// </summary>
    public void CloseAllBtn()
    {
        for (int i = 0; i < btn_Enemy.Length; ++i)
        {
            if (btn_EnemyHead[i] != null)
            {
                btn_EnemyHead[i].SetActive(false);
            }
        }

        TestUIBouncyDrag.EndDragInEffectAreaEvent = null;
        TestUIDraggedArrow.Get().Deactive();
    }

    private void ClickAutoAttack(GameObject btn)
    {
        // Flips the manager's flag, relabels the button with the action it now offers, and starts
        // or stops auto attack to match.
        PrototypePhase4Manager.Instance.IsAutoAttack = !PrototypePhase4Manager.Instance.IsAutoAttack;
        string txt = PrototypePhase4Manager.Instance.IsAutoAttack ? "Stop Auto Attack" : "Start Auto Attack";
        txt_AutoAttack.text = txt;

        if (PrototypePhase4Manager.Instance.IsAutoAttack)
        {
            PrototypePhase4Manager.Instance.OpenAutoAttack();
        }
        else
        {
            PrototypePhase4Manager.Instance.CloseAutoAttack();
        }

    }
    void Update()
    {
        // Keyboard test hook: U toggles the life meter and the debug panel independently, each to
        // the opposite of its own current state.
        if (SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
        {
            if (Input.GetKeyDown(KeyCode.U))
            {
                UILifeMeter.Instance.gameObject.SetActive(!UILifeMeter.Instance.gameObject.activeSelf);
                DebugActiveDebugPanel.Instance.gameObject.SetActive(!DebugActiveDebugPanel.Instance.gameObject.activeSelf);
            }
        }
    }
}
