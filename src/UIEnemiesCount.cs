/*
 * Shows the killed-enemy count against a stored total, writing the same string to both the main
 * text and its outline.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEnemiesCount : MonoBehaviour {
	static UIEnemiesCount Instance;

	[SerializeField] Text _tfMain;
	[SerializeField] Text _tfOutline;
	int _enemiesTotalCount;

	void Awake() {
		// The most recently awoken instance is the one that Get returns.
		Instance = this;
		_tfMain.raycastTarget = false;
		_tfOutline.raycastTarget = false;
	}
	public void SetEnemiesTotalCount(int count) {
		_enemiesTotalCount = count;
	}

	public void UpdateText() {
		int count = PrototypePhase4Manager.Instance.KilledEnemyCount;
		// For example, 3 kills out of 10 gives "Enemies: 3／10".
		string text = "Enemies: " + count + "／" + _enemiesTotalCount;
		_tfMain.text = text;
		_tfOutline.text = text;
	}

	public static UIEnemiesCount Get() {
		return Instance;
	}
}
