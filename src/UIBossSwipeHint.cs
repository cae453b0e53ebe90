/*
 * A lazily created singleton overlay that replays a hint effect for each Boss003 attack type. Get
 * loads the prefab from Resources on first use and calls Initial, which parents it under the main
 * canvas as the first sibling. ShowHintEffect maps the attack type to one object and restarts it.
 * OnDestroy clears the static instance so the next Get builds a new one.
 */
using UnityEngine;

public class UIBossSwipeHint : MonoBehaviour {
	private static readonly string PREFAB_PATH = "Prefab/BossSwipeFX";
	private static UIBossSwipeHint ms_Instance = null;

	/// <summary>
	/// Makes repeated Initial calls do nothing.
	/// </summary>
	private bool _initialized = false;

	[Header("===== Verticals =====")]
	[SerializeField] GameObject[] _verticals;

	[Header("===== Horizontals =====")]
	[SerializeField] GameObject[] _horizontals;

	[Header("===== Grids =====")]
	[SerializeField] GameObject[] _grids;

	private RectTransform _root;

	public void Initial() {
		if (_initialized) {
			return;
		}
		_initialized = true;

		_root = this.transform as RectTransform;
		_root.SetParent(EllerelUGUIManager.Get().MainCanvas.transform, false);
		// As the first child it is drawn beneath the canvas's other children.
		_root.SetAsFirstSibling();
	}

	public void Destroy() {
		Destroy(this.gameObject);
	}

	private void OnDestroy() {
		// Removes any delayed calls still pending for this object.
		Timer.Unregister(this);

		ms_Instance = null;
	}

	/// <summary>
	/// Smashes map to _verticals[0..2] and swipes to _horizontals[0..2]. Punches use _grids with
	/// index = 3 × letter + digit, so PUNCH_B_1 uses _grids[4]. Other types show nothing.
	/// </summary>
	public void ShowHintEffect(eBoss003AttackType type) {
		switch (type) {
			case eBoss003AttackType.SMASH_0:
				ToggleGameObject(_verticals[0]);
				break;
			case eBoss003AttackType.SMASH_1:
				ToggleGameObject(_verticals[1]);
				break;
			case eBoss003AttackType.SMASH_2:
				ToggleGameObject(_verticals[2]);
				break;
			case eBoss003AttackType.SWIPE_A:
				ToggleGameObject(_horizontals[0]);
				break;
			case eBoss003AttackType.SWIPE_B:
				ToggleGameObject(_horizontals[1]);
				break;
			case eBoss003AttackType.SWIPE_C:
				ToggleGameObject(_horizontals[2]);
				break;
			case eBoss003AttackType.PUNCH_A_0:
				ToggleGameObject(_grids[0]);
				break;
			case eBoss003AttackType.PUNCH_A_1:
				ToggleGameObject(_grids[1]);
				break;
			case eBoss003AttackType.PUNCH_A_2:
				ToggleGameObject(_grids[2]);
				break;
			case eBoss003AttackType.PUNCH_B_0:
				ToggleGameObject(_grids[3]);
				break;
			case eBoss003AttackType.PUNCH_B_1:
				ToggleGameObject(_grids[4]);
				break;
			case eBoss003AttackType.PUNCH_B_2:
				ToggleGameObject(_grids[5]);
				break;
			case eBoss003AttackType.PUNCH_C_0:
				ToggleGameObject(_grids[6]);
				break;
			case eBoss003AttackType.PUNCH_C_1:
				ToggleGameObject(_grids[7]);
				break;
			case eBoss003AttackType.PUNCH_C_2:
				ToggleGameObject(_grids[8]);
				break;
			default: break;
		}
	}

	private void ToggleGameObject(GameObject go) {
		// Switched off now and back on in a zero-delay call, so an effect that is already showing
		// restarts.
		go.SetActive(false);
		this.SetDelayCall(0f, () => {
			// The delayed call does nothing once the hint has been destroyed.
			if (ms_Instance != null) {
				if (go != null) {
					go.SetActive(true);
				}
			}
		});
	}

	public static UIBossSwipeHint Get() {
		if (ms_Instance == null) {
			GameObject prefab = Resources.Load<GameObject>(PREFAB_PATH);
			GameObject goUIRoot = GameObject.Instantiate(prefab);
			ms_Instance = goUIRoot.GetComponent<UIBossSwipeHint>();
			ms_Instance.Initial();
		}

		return ms_Instance;
	}
}
