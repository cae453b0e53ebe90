/*
 * Makes a background enemy sway around the player's center point in short random bursts, and can
 * move it to a new locator. The Move coroutine changes a target turn speed, and Update eases
 * toward that speed every frame and rotates around the core. JumpToB stops the sway and hands the
 * enemy to its controller's transition toward locator B. It also re-tints the enemy and may
 * schedule a rearm.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MinorMove : MonoBehaviour {

    [SerializeField] private Transform coreTransform;
    [SerializeField] private Transform playerLocator;

    private EnemyCtrlPhase4 _controller;

    private int RandomIdx;
    private float rotateValue;
    private float newRotateValue;
    private int dir = 1;

    private float MoveTime = 0.1f;

    void Awake () {
        _controller = GetComponent <EnemyCtrlPhase4>();
        _controller.EnableFartherEffect(0f, 1f);
        gameObject.tag = "Untagged";
        // Awake starts the coroutine by name, so JumpToB's StopCoroutine("Move") can stop it.
        StartCoroutine("Move");
    }

    // Use this for initialization
    void Start () {
        SceneMenuMgr.Instance.BackEnemy = true;
        // Overwrites the inspector value: the sway center is the parent of the player object.
        coreTransform = PlayerCtrlPhase4.Instance.gameObject.transform.parent;
        playerLocator = gameObject.transform.parent;
    }

    /// <summary>
    /// One cycle lasts about 3.2–5 s after the first 1 s wait. It pushes one way, pauses, pushes
    /// back, pauses, then picks a new direction and pushes and reverses. At the end it starts a new
    /// Move coroutine, so the loop goes on until stopped.
    /// </summary>
    IEnumerator Move () {
        yield return new WaitForSeconds(1f);


        RandomIdx = Random.Range(0, 2);
        dir = RandomIdx == 0 ? 1 : -1;
        newRotateValue = dir;
        MoveTime = Random.Range(0.2f, 0.5f);
        yield return new WaitForSeconds(MoveTime);

        newRotateValue = 0;
        MoveTime = Random.Range(0.6f, 1f);
        yield return new WaitForSeconds(MoveTime);

        newRotateValue = -1 * dir;
        MoveTime = Random.Range(0.2f, 0.5f);
        yield return new WaitForSeconds(MoveTime);

        newRotateValue = 0;
        MoveTime = Random.Range(0.6f, 1f);
        yield return new WaitForSeconds(MoveTime);

        RandomIdx = Random.Range(0, 2);
        dir = RandomIdx == 0 ? 1 : -1;
        newRotateValue = dir;
        MoveTime = Random.Range(0.2f, 0.5f);
        yield return new WaitForSeconds(MoveTime);

        newRotateValue = -1 * dir;
        MoveTime = Random.Range(0.2f, 0.5f);
        yield return new WaitForSeconds(MoveTime);


        newRotateValue = 0;

        StartCoroutine("Move");
    }

    // Update is called once per frame
    void Update () {

        // Skips work while time is stopped, for example when the game is paused.
        if (Time.deltaTime == 0)
        {
            return;
        }

        // Eases toward one fifth of the target value. A target of 1 gives about 0.2 degrees of
        // rotation per frame about the enemy's own up axis. The 5 × deltaTime factor sets how fast
        // the speed follows the target.
        rotateValue = Mathf.Lerp(rotateValue, newRotateValue / 5, Time.deltaTime * 5);
        transform.RotateAround(coreTransform.position, transform.up, rotateValue);
        
    }


    public void JumpToB (Transform LocatorB) {
        StopCoroutine("Move");

        // Saves the world position before reparenting, so the animated model can start from where
        // the enemy was and move toward B.
        Vector3 localPos = transform.position;
        transform.SetParent( LocatorB, false );
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        _controller.AM.transform.position = localPos;

        newRotateValue = 0f;

        CharacterAnimationStateInfo aniState = _controller.AM.GetComponent<CharacterAnimationStateInfo>();
        aniState.SetTransitionGoal(LocatorB);
        _controller.OriginTransform = LocatorB;
        _controller.DoTransition();

        _controller.SetSelfFogColor(StageDataMgr.Instance.GetFarEnemyColor_PosB());
        _controller.EnableFartherEffect(0.3f, 0.5f);

        // Applies only to an unarmed enemy whose data lists a weapon. The rearm delay is picked
        // between the data's min and max and doubled under the player's buff; for example, 3 s
        // becomes 6 s.
        if (_controller.ArmedState == 0 && EnemyDataMgr.Instance.dic_EnemyData[_controller.EnemyID].Weapon !=
            eWeaponType.NONE)
        {
            EnemyData data = EnemyDataMgr.Instance.dic_EnemyData[_controller.EnemyID];
            float rearmTimer = Random.Range(data.ReArmTimer_Min, data.ReArmTimer_Max);
            rearmTimer = PlayerCtrlPhase4.Instance.LongerRearmTimeBuff ? rearmTimer *= 2f : rearmTimer;
            // Removes any pending rearm first, so only one delayed call stays scheduled.
            _controller.RemoveDelayCall(_controller.ReArm);
            _controller.SetDelayCall(rearmTimer, _controller.ReArm);
        }

        if (_controller.UIEnemyIDObj != null)
        {
            _controller.UIEnemyIDObj.SetActive(true);
        }

    }

}
