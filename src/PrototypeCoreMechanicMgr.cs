/*
 * Runs the combat prototype's encounter loop. UpdateNextBattleEncounter places the current
 * encounter and the battle area on the surface hit by a ray toward the attractor. It then spawns
 * enemies into front slots (_enemies) and back slots (BackEnemies), chosen from the locator names.
 * When the player's trigger meets a BattleArea collider, battle mode starts and the first attack
 * is called a second later. CallNextEnemyAttack picks attackers, and NextEnemyAttackTimer calls it
 * once more after a random wait. GoNextEncounter resets the player and advances to the next
 * encounter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

public class PrototypeCoreMechanicMgr : MonoBehaviour {

	/// <summary>
	/// Set in Awake. The static accessors read it, so they need a manager that has already awoken.
	/// </summary>
	public static PrototypeCoreMechanicMgr Instance;

	public bool IsInCombat = false;

	[SerializeField]
	public EnemyCtrl[] _enemies;        // 全部的敵人
	[SerializeField]
	public EnemyCtrl[] BackEnemies;
	[SerializeField]
	public GameObject[] EnemyLocators;
	[SerializeField]
	public EnemyCtrl CurrentAttackEnemy;
	public EnemyCtrl CurrentEnemyInA = null;

	public bool EnemyPrepareToAttack = false;
	public bool CanThrowWhenWindUp = false;
	public float CanThrowSec = 0.2f;
	
	public MotionBlur MotionBlurComponent;

	public bool IsPimCanDodge = false;
	public bool PimDodgeSuccess = false;
	
	[SerializeField] private Transform _battleArea;
	[SerializeField] private Transform _attractor;
	[SerializeField] private Transform _player;
	[SerializeField] private TriggerEvent _playerTriggerEvent;
	[SerializeField] private Ellerel.Utility.CameraPanningInBattle _cameraPanning;
	[SerializeField] private EncounterObject[] _encounterObjects;
	public int NowEncounterIdx = 0;
	Vector3 _defaultPlayerPosition;
	Quaternion _defaultPlayerRotation;
	
	/// <summary>
	/// Index of the encounter to spawn. BattleClear advances it, and reaching the array length
	/// means every encounter is done.
	/// </summary>
	int _currentEncounterIdx = 0;
	bool _battleMode = false;

	/// <summary>
	/// Only the two-side branch uses it. It is the slot left out of the candidates, and it changes
	/// only on random picks.
	/// </summary>
	int NowIdx = 0;			// 這回合要打的敵人
	/// <summary>
	/// Grows without reset and is read modulo _enemies.Length, so the turn order carries over
	/// between encounters.
	/// </summary>
	int EnemyIdx = 0;		// 目前輪到哪個敵人轉
	
	public EnemyCtrl EnemyToGoback = null;		// 需要回到後面站位的敵人(正在A位置)
	public int EnemyCount = 0;					// 敵人數量
	void Awake ()
	{
		Instance = this;

		// Paired with the removal in OnDestroy, so the event holds no handler for a destroyed
		// manager.
		_playerTriggerEvent.OnTriggerEnterEvent += OnTriggerEnterEvent;
	}

	void OnDestroy ()
	{
		_playerTriggerEvent.OnTriggerEnterEvent -= OnTriggerEnterEvent;
	}

	void Start ()
	{
		Application.targetFrameRate = 30;

		_defaultPlayerPosition = _player.position;
		_defaultPlayerRotation = _player.rotation;
		
		UpdateNextBattleEncounter();
	}
	
	/// <summary>
	/// Two-side scenes skip the slot that attacked last (NowIdx). With more than two other filled
	/// slots the attacker is random; otherwise slots take turns in order. Nothing happens unless
	/// EnemyCount is above zero and at least one front slot is non-null, which the while loops rely on.
	/// </summary>
	public void CallNextEnemyAttack()
	{
		if(SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSide || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSideInput)
		{
			//Style 2, 敵人固定兩個
			if(EnemyCount <= 0 || System.Array.TrueForAll(_enemies, e => e == null))
				return;

			// Example: slots [A, B, null, C, D] with NowIdx 0 give candidates 1, 3 and 4. Three is
			// more than two, so one of them is picked at random.
			List<int> EnemyIDList = new List<int>();

            for (int tempIdx = 0; tempIdx < _enemies.Length; tempIdx++)
            {
                if (_enemies[tempIdx] != null && tempIdx != NowIdx)
                {
                    EnemyIDList.Add(tempIdx);
                }
            }

			//挑有大於兩個就走隨機否則走順序	
			if (EnemyIDList.Count > 2)
			{
				NowIdx = EnemyIDList[Random.Range(0, EnemyIDList.Count)];
				_enemies[NowIdx].CallAttack();
			}
			else
			{
				// The early return guarantees a filled slot, so this loop ends. With three slots,
				// EnemyIdx 4 and slot 1 empty: 4%3=1 is skipped, slot 2 attacks, and EnemyIdx
				// becomes 6.
				while (_enemies[EnemyIdx%_enemies.Length] == null)
				{
					EnemyIdx++;
				}

				_enemies[EnemyIdx%_enemies.Length].CallAttack();
				EnemyIdx++;
			}

		}
		else
		{
			if(EnemyCount <= 0 || System.Array.TrueForAll(_enemies, e => e == null))
				return;
		
			while (_enemies[EnemyIdx%_enemies.Length] == null)
			{
				EnemyIdx++;
			}

			// An enemy that is not IDLE is not skipped. EnemyIdx stays the same, so that slot is
			// tried again on the next call.
			if(_enemies[EnemyIdx%_enemies.Length].NowState == eEnemyState.IDLE)
			{
				_enemies[EnemyIdx%_enemies.Length].CallAttack();
				EnemyIdx++;
			}
		}
	}
	
	public void StartNextEnemyAttackTimer()
	{
		// Started by name so that StopCoroutine with the same name can stop it.
		StartCoroutine("NextEnemyAttackTimer");
	}
	
	public void StopNextEnemyAttackTimer()
	{
		StopCoroutine("NextEnemyAttackTimer");
	}
	
	IEnumerator NextEnemyAttackTimer()
	{
		// Waits 8 to 15 seconds, unless the parameter editor supplies its own limits.
		float RandomTime = Random.Range(8f, 15f);

		if(ParameterEditor_Ver2.Instance.CtrlNextEnemyAttackTimer)
		{
			RandomTime = Random.Range(ParameterEditor_Ver2.Instance.LowerLimit, ParameterEditor_Ver2.Instance.UpperLimit);
		}

		yield return new WaitForSeconds(RandomTime);
		
		// With one enemy or none, the wait ends without an attack.
		if(EnemyCount > 1)
		{
			if(CurrentAttackEnemy != null)
			{
				// The current attacker is handed to EnemyToGoback and cleared before the next one
				// is chosen.
				EnemyToGoback = CurrentAttackEnemy;
				CurrentAttackEnemy = null;
				CallNextEnemyAttack();
			}
			else
			{
				CallNextEnemyAttack();
			}
		}
	}

	public static bool IsInBattleMode ()
	{
		return Instance._battleMode;
	}

	void StartEnemyAttack ()
	{
		Instance.CallNextEnemyAttack();
	}

	public void GoNextEncounter () // For Training Level
	{
		// 清除戰場
		BattleClear();		// 回復Player到起始位置
		// Runs after BattleClear, so it reads the index that BattleClear just advanced.
		UpdateNextBattleEncounter();
	}
	
	/// <summary>
	/// 腳踩到(角色前方)進入戰場觸發離開點，在這邊處理進入答戰後的相關程序
	/// </summary>
	void OnTriggerEnterEvent (Collider from, Collider other) {
		// Touching SlideArea only sends the run-to-idle trigger and does not start a battle.
		if (other.gameObject.name == "SlideArea")
		{
			PlayerCtrl.Instance.AM.SetTrigger (HashIDs.RunToIdle);
			return;
		}
		
		if (!other.CompareTag("BattleArea"))
			return;
		
		if(SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSide || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSideInput)
		{
			// Undoes the -100° yaw that two-side scenes give the battle area when an encounter is
			// placed.
			_battleArea.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}

		_battleMode = true;
		
		if (_cameraPanning != null)
			_cameraPanning.EnterBattleProcess();
		
		_player.GetComponent<PlayerController>().EnterBattleAreaProcess(other);     // 停止移動
		PlayerCtrl.Instance.AM.ResetTrigger (HashIDs.RunToIdle);

		Invoke("StartEnemyAttack", 1);	// 設定出招時間
		Instance.IsInCombat = true;
	}
	
	/// <summary>
	/// 本回合戰門結束後，回復角色初始位置
	/// </summary>
	void BattleClear ()
	{
		_battleMode = false;
		_currentEncounterIdx++;

		PlayerController playerController = _player.GetComponent<PlayerController>();
		playerController.AutoMove = false;
		
		// _player needs a direct child named PlayerGraphics. Without it, Find returns null and the
		// next line throws.
		Transform pimGraphics = _player.Find ("PlayerGraphics");
		pimGraphics.parent = null;
		// Unparented so the saved world position and rotation are applied exactly as they were
		// recorded.
		_player.parent = null;
		_player.position = _defaultPlayerPosition;
		_player.rotation = _defaultPlayerRotation;
		pimGraphics.parent = _player;
		
		if (_cameraPanning != null)
			_cameraPanning.ExitBattleProcess();
		
		playerController.ExitBattleAreaProcess();
	}
	
	const float DistanceToGround = 0.1153698F;
	void UpdateNextBattleEncounter()
	{
		// Every object tagged EnemyNPC is destroyed first, including any left over from an earlier
		// encounter or a restart.
		GameObject[] enemiesNPC = GameObject.FindGameObjectsWithTag("EnemyNPC");
		
		foreach(GameObject Npc in enemiesNPC)
			Destroy(Npc);
		
		if (_currentEncounterIdx < _encounterObjects.Length)	// 有下一關
		{
			EncounterObject encounterObject = _encounterObjects[_currentEncounterIdx];
			
			Vector3 dirFromEncounter = _attractor.position - encounterObject.encounter.position;
			RaycastHit hitResult = new RaycastHit();
			// Assumes the ray from the encounter toward the attractor hits a collider. The hit's
			// point and normal set the encounter's new pose.
			Physics.Raycast(encounterObject.encounter.position, dirFromEncounter, out hitResult);
			
			// Lifts the encounter 0.1153698 units along the surface normal, above the hit point.
			Vector3 newPosition = hitResult.point + hitResult.normal * DistanceToGround;
			encounterObject.encounter.position = newPosition;
			
			encounterObject.encounter.up = hitResult.normal;
			
			_battleArea.parent = encounterObject.encounter;
			_battleArea.localPosition = Vector3.zero;
			_battleArea.localRotation = Quaternion.identity;

			if(SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSide || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSideInput)
			{
				_battleArea.localRotation = Quaternion.Euler(new Vector3(0, -100, 0));
			}


			for (int tempIdx = 0; tempIdx < _enemies.Length; tempIdx++)   // 將前後排位置上的敵人都清空
			{
				_enemies[tempIdx] = null;
				BackEnemies[tempIdx] = null;
			}

			// Counts every EnemyLoc, whether its locator is front, back or neither.
			EnemyCount = 0;
			//生成敵人動畫
			foreach (EnemyLoc el in encounterObject.enemiesLoc)
			{
				EnemyCount++;
				GameObject enemyGameObject = Instantiate(el.EnemyPrefab) as GameObject;
				enemyGameObject.transform.parent = el.location;
				enemyGameObject.transform.localPosition = Vector3.zero;
				enemyGameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
				enemyGameObject.transform.localScale = new Vector3(1, 1, 1);
				enemyGameObject.GetComponentInChildren<EnemyCtrl>()._originTransform = el.location;

				// Turns the direction to _attackTransform, taken in the enemy's local space, into
				// a local rotation that faces it. This uses the prefab's own _attackTransform,
				// read before the two-side override below.
				Vector3 dirToTargetInEnemyLocalSpace = enemyGameObject.GetComponentInChildren<EnemyCtrl>().transform.InverseTransformDirection(
						enemyGameObject.GetComponentInChildren<EnemyCtrl>()._attackTransform.position - enemyGameObject.GetComponentInChildren<EnemyCtrl>().transform.position);
				enemyGameObject.GetComponentInChildren<EnemyCtrl>().localRotationToA = Quaternion.LookRotation(dirToTargetInEnemyLocalSpace);

				if (el.location.gameObject.name.StartsWith("E"))	// locator Position A
				{
					// Character 10 of the locator name is a one-based slot digit, so '3' fills
					// index 2. A non-digit there makes Convert.ToInt16 throw, and names starting
					// with neither E nor B get no slot.
					int LocID = System.Convert.ToInt16(el.location.gameObject.name.Substring(10, 1)) - 1;
					_enemies[LocID] =  enemyGameObject.GetComponentInChildren<EnemyCtrl>();
				}
				
				if (el.location.gameObject.name.StartsWith("B"))	// locator Back
				{
					int LocID = System.Convert.ToInt16(el.location.gameObject.name.Substring(10, 1)) - 1;
					BackEnemies[LocID] =  enemyGameObject.GetComponentInChildren<EnemyCtrl>();
				}

				CheckParameterSetting(enemyGameObject);

				if(SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSide || SceneMenuMgr.Instance.NowSelectScene == SCENE_TYPE.Combat_TwoSideInput)
				{
					// In two-side scenes, locators numbered 4 or more attack from the right-hand A
					// locator, which is found by name.
					if(System.Convert.ToInt16(el.location.gameObject.name.Substring(10, 1)) > 3)
					{
						enemyGameObject.GetComponentInChildren<EnemyCtrl>()._attackTransform = GameObject.Find("E_PostionA_locator_Right").transform;
					}
				}


			}
			PlayerCtrl.Instance.AM.ResetTrigger (HashIDs.RunToIdle);
			PlayerCtrl.Instance.AM.SetTrigger (HashIDs.IdleToRun);
			
			PlayerController playerController = _player.GetComponent<PlayerController>();
			playerController.AutoMove = true;
		}
		else
			Debug.Log ("Stage clear!");
	}

	void CheckParameterSetting (GameObject EnemyObj)
	{
		EnemyCtrl TempEnemyCtrl = EnemyObj.GetComponentInChildren<EnemyCtrl>();

		// Each size is overridden only when its own toggle is on. Other types keep their prefab
		// values.
		switch(TempEnemyCtrl.EnemyType)
		{
			case eEnemyType.SMALL:
				if(ParameterEditor_Ver2.Instance.CtrlSmlEnemyValue)
				{
					TempEnemyCtrl.MaxDodgeHP = ParameterEditor_Ver2.Instance.DodgeHP_Sml;
					TempEnemyCtrl.MaxBlockHP = ParameterEditor_Ver2.Instance.BlockHP_Sml;
					TempEnemyCtrl.MaxCoreHP = ParameterEditor_Ver2.Instance.CoreHP_Sml;
					TempEnemyCtrl.HeavyAttackmultipliers = ParameterEditor_Ver2.Instance.HeavyMultipliers_Sml;
					TempEnemyCtrl.LightAttackmultipliers = ParameterEditor_Ver2.Instance.LightMultipliers_Sml;
				}
				break;
			case eEnemyType.MEDIUM:
				if(ParameterEditor_Ver2.Instance.CtrlMedEnemyValue)
				{
					TempEnemyCtrl.MaxDodgeHP = ParameterEditor_Ver2.Instance.DodgeHP_Med;
					TempEnemyCtrl.MaxBlockHP = ParameterEditor_Ver2.Instance.BlockHP_Med;
					TempEnemyCtrl.MaxCoreHP = ParameterEditor_Ver2.Instance.CoreHP_Med;
					TempEnemyCtrl.HeavyAttackmultipliers = ParameterEditor_Ver2.Instance.HeavyMultipliers_Med;
					TempEnemyCtrl.LightAttackmultipliers = ParameterEditor_Ver2.Instance.LightMultipliers_Med;
				}
				break;
			case eEnemyType.LARGE:
				if(ParameterEditor_Ver2.Instance.CtrlLrgEnemyValue)
				{
					TempEnemyCtrl.MaxDodgeHP = ParameterEditor_Ver2.Instance.DodgeHP_Lrg;
					TempEnemyCtrl.MaxBlockHP = ParameterEditor_Ver2.Instance.BlockHP_Lrg;
					TempEnemyCtrl.MaxCoreHP = ParameterEditor_Ver2.Instance.CoreHP_Lrg;
					TempEnemyCtrl.HeavyAttackmultipliers = ParameterEditor_Ver2.Instance.HeavyMultipliers_Lrg;
					TempEnemyCtrl.LightAttackmultipliers = ParameterEditor_Ver2.Instance.LightMultipliers_Lrg;
				}
				break;
		}
	}

	public static Transform GetCurrentEncounter () {
		// Null once every encounter has been passed.
		if (Instance._currentEncounterIdx >= Instance._encounterObjects.Length)
			return null;

		return Instance._encounterObjects [Instance._currentEncounterIdx].encounter;
	}

	public void ReStartQuest()
	{
		// Unlike GoNextEncounter, this skips BattleClear, so battle mode and the player's position
		// are left unchanged.
		_currentEncounterIdx = 0;

		UpdateNextBattleEncounter();
	}

	#region Can Throw when Win up
	public void SetCanThrowWhenWindUp()
	{
		CanThrowWhenWindUp = true;
		// Each call schedules its own close, so an earlier close can clear a flag that was set
		// again after it.
		Invoke("CloseCanThrowWhenWindUp", CanThrowSec);
	}

	void CloseCanThrowWhenWindUp()
	{
		CanThrowWhenWindUp = false;
	}
	#endregion

	void Update()
	{
	}

	public void EnableSlowMotion(float scale = 0.2f)
	{
		if(ParameterEditor_Ver2.Instance.CtrlSlowMotion)
		{
			// When the editor controls slow motion, its normalized value replaces the scale
			// argument.
			ParameterEditor_Ver2.Instance.NormalizeSlowMotionParam();

			scale = ParameterEditor_Ver2.Instance.SlowMotionParam;
		}

		// Only enabling is gated by CanSlowMotion. DisableSlowMotion always forwards.
		if (SceneMenuMgr.Instance.CanSlowMotion)
		{
		    PrototypePhase4Manager.Instance.EnableSlowMotion(this, scale);
		}
	}
	
	public void DisableSlowMotion()
	{		
	    PrototypePhase4Manager.Instance.DisableSlowMotion(this);
	}

    public Transform CurrentAttractor { get { return this._attractor; } }

}
