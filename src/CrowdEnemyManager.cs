/*
 * Manages a fixed row of background crowd slots, each pairing a scene locator with the enemy
 * parked there. Get creates the component on a named object and runs Initial, which builds one
 * slot per crowd locator and fills them from the shared queue of enemy IDs. TrySpawnEnemy takes
 * the front ID, instantiates its prefab in the first free slot and sets it up as a distant, fogged
 * figure with IK off. TryCallOneHopToB pulls the first parked enemy out to a given locator,
 * restores IK, may arm it and adds its HP bar. When the crowd is empty it refills the slots first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ellerel.Parameter;

public class CrowdEnemyManager : MonoBehaviour {
	/// <summary>
	/// The array order is the order used both to fill and to pick slots: the lowest free index is
	/// filled first, and the lowest occupied index is called first.
	/// </summary>
	private static readonly eLocatorType[] USING_LOCATORS = new eLocatorType[] {
		eLocatorType.CROWD_C1,
		eLocatorType.CROWD_C2,
		eLocatorType.CROWD_C3,
		eLocatorType.CROWD_C4,
		eLocatorType.CROWD_C5,
		eLocatorType.CROWD_C6,
		eLocatorType.CROWD_C7,
		eLocatorType.CROWD_C8,
		eLocatorType.CROWD_C9,
	};
	/// <summary>
	/// SpawnEnemiesAll makes this many attempts, and each one fills at most one slot, so with nine
	/// locators one call can fill them all.
	/// </summary>
	private static int MAX_NUMBER_OF_ENEMY = 9;
	private static CrowdEnemyManager ms_Instance;
	private IList<CrowdEnemyLocator> _crowdEnemyLocators;
	private bool _initialized;

	public void Initial() {
		if (_initialized) {
			return;
		}

		_initialized = true;

		//need to init
		_crowdEnemyLocators = new List<CrowdEnemyLocator>();

		for (int i = 0; i < USING_LOCATORS.Length; i++) {
			CrowdEnemyLocator addTo = new CrowdEnemyLocator();
			Transform locator = LocatorManager.Get().GetLocator(USING_LOCATORS[i]);
			addTo.Locator = locator;
			_crowdEnemyLocators.Add(addTo);
		}
		SpawnEnemiesAll();
	}

	//debug
	//our spawning rule should be more complex(the crowd created should too.) but now this quick,..
	public void SpawnEnemiesAll()
	{
		for (int i = 0; i < MAX_NUMBER_OF_ENEMY; i++) {
			TrySpawnEnemy();
		}
	}

	CrowdEnemyLocator GetNextFreeEnemyLocator()
	{
		for (int i = 0; i < _crowdEnemyLocators.Count; i++) {
			if (_crowdEnemyLocators[i].Enemy == null) {
				return _crowdEnemyLocators[i];
			}
		}
		return null;
	}

	public int GetEnemiesCount()
	{
		int ret = 0;
		for (int i = 0; i < _crowdEnemyLocators.Count; i++) {
			if (_crowdEnemyLocators[i].Enemy != null) {
				ret++;
			}
		}
		return ret;
	}

	CrowdEnemyLocator GetNextEnemyLocator()
	{
		for (int i = 0; i < _crowdEnemyLocators.Count; i++) {
			if (_crowdEnemyLocators [i].Enemy == null) {
				continue;
			}
			return _crowdEnemyLocators[i];
		}
		return null;
	}

	public bool IsInCrowdEnemy(EnemyCtrlPhase4 enemy) {
		for (int i = 0; i < _crowdEnemyLocators.Count; i++) {
			if (_crowdEnemyLocators[i].Enemy == enemy) {
				return true;
			}
		}
		return false;
	}

	public void TrySpawnEnemy()
	{
		IList<string> lstEnemyID = PrototypePhase4Manager.Instance.LstEnemyID;
		if (lstEnemyID.Count == 0) {
			return;
		}
		// The free slot is checked before the ID is removed, so a full crowd does not use up an ID
		// from the queue.
		CrowdEnemyLocator empty = GetNextFreeEnemyLocator();
		if (empty == null) {
			return;
		}
		string strID = lstEnemyID[0];
		lstEnemyID.RemoveAt(0);
		EnemyData data = EnemyDataMgr.Instance.dic_EnemyData[strID];
		GameObject prefab = HamsterdamParameter.Instance.UsingParam.GetEnemyPrefab(data.EnemyType);

		GameObject spawnObj = Instantiate(prefab);
		// The enemy is placed on the slot at zero local position, rotation and unit scale, so it
		// sits exactly on the locator.
		spawnObj.tag = "Untagged";
		spawnObj.transform.parent = empty.Locator;
		spawnObj.transform.localPosition = Vector3.zero;
		spawnObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
		spawnObj.transform.localScale = Vector3.one;

		EnemyCtrlPhase4 ctrl = spawnObj.GetComponent<EnemyCtrlPhase4>();
		ctrl.EnemyID = strID;
		ctrl.CurrentLevel = data.SpawnedLevel;
		ctrl.SetCostume(data.CostumeType);
		ctrl.InitSpecialEnemyEquipmentsAndArmor();
		ctrl.GetCostumeCtrl().SetCostumeMaterial();
		ctrl.SetSelfFogColor(StageDataMgr.Instance.GetFarEnemyColor_PosC());
		// A tween of 0 seconds applies the crowd fog at once. IK stays off while the enemy is
		// parked and is turned back on when it is called.
		ctrl.TweenSelfFog_C(0.0f);
		IKControlState ikState = ctrl.AM.GetBehaviour<IKControlState>();
		if (ikState != null) {
			ikState.Enable = false;
		}

		// The slot counts as occupied only after setup has finished.
		empty.Enemy = ctrl;
	}

	/// <summary>
	/// If no slot holds an enemy, the method refills the slots and recurses only when that spawned
	/// something, so the second call finds an enemy. It returns null when both the ID queue and the
	/// slots are empty.
	/// </summary>
	public EnemyCtrlPhase4 TryCallOneHopToB(Transform locator)
	{
		CrowdEnemyLocator choosedLocator = GetNextEnemyLocator();
		if (choosedLocator == null) {
			SpawnEnemiesAll();
			if (GetEnemiesCount() > 0) {
				return TryCallOneHopToB(locator);
			}
			return null;
		}

		EnemyCtrlPhase4 choosed = choosedLocator.Enemy;
		// The slot is freed at once, so the next TrySpawnEnemy can reuse it.
		choosedLocator.Enemy = null;
		// The root snaps to the new locator, while the model is moved back to its old world
		// position, so it starts from where it stood and then transitions toward the locator.
		Vector3 modelLocation = choosed.transform.position;
		choosed.transform.SetParent(locator, false);
		choosed.transform.localPosition = Vector3.zero;
		choosed.transform.localRotation = Quaternion.identity;
		choosed.AM.transform.position = modelLocation;
		CharacterAnimationStateInfo animInfo = choosed.AM.GetComponent<CharacterAnimationStateInfo>();
		animInfo.SetTransitionGoal(locator);
		choosed.OriginTransform = locator;
		choosed.DoTransition(null, 0);
		choosed.SetSelfFogColor(StageDataMgr.Instance.GetFarEnemyColor_PosB());
		choosed.EnableFartherEffect(0.3f, 0.5f);
		IKControlState ikState = choosed.AM.GetBehaviour<IKControlState>();
		if (ikState != null) {
			ikState.Enable = true;
		}

		EnemyData data = EnemyDataMgr.Instance.dic_EnemyData[choosed.EnemyID];
		// Arming is tried only for an unarmed enemy whose data has a weapon. With the
		// EnemyLessWeapon buff, a roll of 0.5 or more skips it.
		if (choosed.ArmedState == 0 && data.Weapon != eWeaponType.NONE) {
			if (PlayerCtrlPhase4.Instance.EnemyLessWeapon) {
				float rand = Random.Range(0f, 1f);
				if (rand >= 0.5) {

				} else {
					CheckTakeOutWeapon(choosed);
				}
			} else {
				CheckTakeOutWeapon(choosed);
			}
		}

		if (choosed.UIEnemyIDObj != null) {
			choosed.UIEnemyIDObj.SetActive(true);
		}
		PrototypePhase4Manager.Instance.CreateEnemyHPBar(choosed);
		return choosed;
	}

	private void CheckTakeOutWeapon(EnemyCtrlPhase4 choosed)
	{
		EnemyData data = EnemyDataMgr.Instance.dic_EnemyData[choosed.EnemyID];
		// Example: with ChanceToSpawnWeapon 0.3, a roll of 0.3 or less arms the enemy now.
		// Otherwise ReArm is delayed by a random time between the min and max timers, so 3 seconds
		// becomes 6 under the buff. Removing the call first keeps only one ReArm pending.
		float rand = Random.Range(0f, 1f);
		if (data.ChanceToSpawnWeapon >= rand) {
			choosed.RemoveDelayCall(choosed.ReArm);
			choosed.ReArm();
		}
		else {
			float rearmTimer = Random.Range(data.ReArmTimer_Min, data.ReArmTimer_Max);
			rearmTimer = PlayerCtrlPhase4.Instance.LongerRearmTimeBuff ? rearmTimer*2 : rearmTimer;
			choosed.RemoveDelayCall(choosed.ReArm);
			choosed.SetDelayCall(rearmTimer, choosed.ReArm);
		}
	}

	/// <summary>
	/// Reuses the named singleton object if it exists, but adds a new component whenever the cached
	/// reference is null, and initialises it immediately.
	/// </summary>
	public static CrowdEnemyManager Get() {
		if (ms_Instance == null) {
			var obj = GameObject.Find(HamsterdamDefine.SINGLETON_NAME);
			if (obj == null) {
				obj = new GameObject();
				obj.name = HamsterdamDefine.SINGLETON_NAME;
			}
			ms_Instance = obj.AddComponent<CrowdEnemyManager>();
			ms_Instance.Initial();
		}
		return ms_Instance;
	}

	/// <summary>
	/// Clearing the cache lets the next Get build a new manager.
	/// </summary>
	void OnDestroy() {
		ms_Instance = null;
	}

	public IList<CrowdEnemyLocator> CrowdEnemyLocators {
		get {
			return _crowdEnemyLocators;
		}
	}
}

/// <summary>
/// A slot whose Enemy is null counts as free.
/// </summary>
public class CrowdEnemyLocator {
	private Transform _locator;
	private EnemyCtrlPhase4 _enemy;

	public Transform Locator {
		get {
			return _locator;
		}
		set {
			_locator = value;
		}
	}

	public EnemyCtrlPhase4 Enemy {
		get {
			return _enemy;
		}
		set {
			_enemy = value;
		}
	}
}
