/*
 * Runs the tutorial's states and spawns or removes its enemies by writing into the enemy array,
 * list and count held by PrototypePhase4Manager.Instance. Start builds the first state by
 * reflection, and SetState copies each state's name into a serialized field. CreateEnemySet clears
 * the manager's enemy records before filling them from one entry of TutorialEnemyGroup.
 */
using System;
using UnityEngine;

public class TutorialStateMachine : BaseStateMachine
{

    public static TutorialStateMachine Instance;

    public EnemySet[] TutorialEnemyGroup;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    [SerializeField] private string _initialState;
    [SerializeField] private string _debugStateName;

    private void Destroy()
    {
        Instance = null;
    }

    protected void Start()
    {
        // Only a null value stops startup; the state built below comes from a fixed class name,
        // not from this field.
        if(_initialState == null) {
            Debug.LogError(gameObject.name + "'s StateMachine doesn't have a initial State.");
            return;
        }

        string className = "Tutorial.State.NoneToturial";
        // Type.GetType returns null when the name is not found, which makes CreateInstance throw;
        // the class also needs a parameterless constructor.
        BaseState state = Activator.CreateInstance(Type.GetType(className)) as BaseState;

        SetState(state);
    }

    public override void SetState(BaseState state)
    {
        base.SetState(state);

        _debugStateName = state.Name;
    }

    public void DestroyEnemy()
    {
        for(int j = 0; j < PrototypePhase4Manager.Instance.arrEnemy.Length; j++) {
            if(PrototypePhase4Manager.Instance.arrEnemy[j] != null) {
                PrototypePhase4Manager.Instance.arrEnemy[j].ToIdle();
                // With one argument this resolves to Unity's Object.Destroy rather than the
                // parameterless Destroy above. The array slots stay set here and are cleared by
                // CreateEnemySet.
                Destroy(PrototypePhase4Manager.Instance.arrEnemy[j].gameObject);
            }
        }
    }

    public void CreateEnemySet(int idx)
    {
        EnemySet enemySet = TutorialEnemyGroup[idx];
        PrototypePhase4Manager.Instance.LstEnemySet.Clear();
        PrototypePhase4Manager.Instance.EnemyCount = 0;

        for(int j = 0; j < PrototypePhase4Manager.Instance.arrEnemy.Length; j++) {
            PrototypePhase4Manager.Instance.arrEnemy[j] = null;
        }

        // The spawn count is enemySet.enemiesLoc.Length, which must not exceed arrEnemy.Length; a
        // set of three fills slots 0 to 2 and leaves EnemyCount at 3.
        for(int j = 0; j < enemySet.enemiesLoc.Length; j++) {
            GameObject goEnemy = Instantiate(enemySet.enemiesLoc[j].EnemyPrefab);
            goEnemy.transform.parent = enemySet.enemiesLoc[j].location;
            goEnemy.transform.localPosition = Vector3.zero;

            //位置改Receiver
            goEnemy.transform.localPosition = PrototypePhase4Manager.Instance.AttackPositionA.transform.localPosition;
            goEnemy.transform.localRotation = Quaternion.Euler(Vector3.zero);
            goEnemy.transform.localScale = new Vector3(1f, 1f, 1f);

            EnemyCtrlPhase4 enemyCtrl = goEnemy.GetComponent<EnemyCtrlPhase4>();
            enemyCtrl.InitEnemy();
            PrototypePhase4Manager.Instance.arrEnemy[j] = enemyCtrl;
            PrototypePhase4Manager.Instance.EnemyCount++;
            PrototypePhase4Manager.Instance.LstEnemySet.Add(enemyCtrl);

            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(enemyCtrl);
            enemyCtrl.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);
            enemyCtrl.SetLocatorState(eEnemyLocatorStatePh4.Inner);
        }
    }

    public string DebugName
    {
        get {
            return _debugStateName;
        }
    }
}
