/*
 * Configures a RhythmButton child with clickable timing, an early-click tolerance and an attack
 * type, then initialises it.
 */
using UnityEngine;
using Ellerel.UI.CustomStructure;

public class ProxyRhythmButton : BaseProxyIAWidget {
	RhythmButton _rhythmButton;

	[SerializeField] float _preFailDuration;
	[SerializeField] float _preClickableDuration;
	[SerializeField] float _toleratedEarlyClickTime;

	int _attackType;

	protected override void InitialGameObject(GameObject go) {
		base.InitialGameObject(go);

		_rhythmButton = _iaWidget as RhythmButton;

		if (_rhythmButton == null) {
			Debug.LogError(this.name + " didn't have the IAWidget: RhythmButton");
			return;
		}

		_rhythmButton.PreClickableDuration = _preClickableDuration;
		_rhythmButton.ToleratedEarlyClickTime = _toleratedEarlyClickTime;
		// Only the item ratio stretches this; no tutorial ratio applies. For example, 1.5 s with a
		// ratio of 0.2 gives 1.8 s.
		_rhythmButton.PreFailDuration = _preFailDuration * (1f + ItemDataMgr.Instance.GetExtendTIADurationRatio());

		_rhythmButton.AttackType = _attackType;

		_rhythmButton.Initial();
	}

	public int AttackType {
		set { _attackType = value; }
		get { return _attackType; }
	}
}
