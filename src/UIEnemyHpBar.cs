/*
 * Exposes the serialized damage text to other code.
 */
using UnityEngine;
using TMPro;

public class UIEnemyHpBar : MonoBehaviour {
	[SerializeField] TextMeshProUGUI _damageText;
	public TextMeshProUGUI DamageText {
		get { return _damageText; }
	}
}
