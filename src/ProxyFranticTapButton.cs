/*
 * Configures a FranticTapButton child. It copies the click target, progress rates, tug-of-war
 * settings and HP-reduction settings, and it stretches both fail timers by the item and tutorial
 * ratios. The button's Initial is called only after every value is set. The public properties
 * write the proxy's own fields, so a change reaches the live button only when InitialGameObject
 * runs again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Ellerel.UI.CustomStructure;

public class ProxyFranticTapButton : BaseProxyIAWidget {
	FranticTapButton _franticTapButton;

	[SerializeField] float _preFailDuration;

	[Range(1f, 1000f)]
	[SerializeField] float _requiredClickTimes;

	[SerializeField] FranticTapButtonTugOfWarStructure _tugOfWarParams;

	// BOSS03
	[Header("Boss03Ph03, won't fail but reduce hp stuffs")]
	bool _wontFailButReduceHp = false;

	[SerializeField] float _failDuration = 4f;
	[SerializeField] float _increaseProgressPerClick = 0.1f;
	[SerializeField] float _decreaseProgressValueEachFrame = 0.005f;
	[SerializeField] float _decreaseTugOfWarValueEachFrame = 0.005f;

	/// <summary>
	/// Not serialized; these defaults hold unless the properties change them before initialisation.
	/// </summary>
	float _reduceHpLatency = 1f;
	float _reduceHpValue = 10f;

	protected override void InitialGameObject(GameObject go) {
		base.InitialGameObject(go);

		_franticTapButton = _iaWidget as FranticTapButton;

		if (_franticTapButton == null) {
			Debug.LogError(this.name + " didn't have the IAWidget: FranticTapButton");
			return;
		}

		// This is shared state on StageDataMgr: 3 until the frantic button has been taught, 1
		// afterwards. Other proxies overwrite it during their own initialisation.
		StageDataMgr.Instance.ExtendTIATutorialDurationRatio = StageDataMgr.Instance.AlreadyTeachFranticButton ? 1 : 3;

		// For example, 4 s with an item ratio of 0.5 gives 4 × 1.5 × 3 = 18 s before the tutorial,
		// or 6 s after it.
		_franticTapButton.FailDuration = _failDuration * (1f + ItemDataMgr.Instance.GetExtendTIADurationRatio()) * StageDataMgr.Instance.ExtendTIATutorialDurationRatio;
		_franticTapButton.IncreaseProgressPerClick = _increaseProgressPerClick;
		_franticTapButton.DecreaseProgressValueEachFrame = _decreaseProgressValueEachFrame;
		_franticTapButton.DecreaseTugOfWarValueEachFrame = _decreaseTugOfWarValueEachFrame;

		_franticTapButton.RequiredClickTimes = _requiredClickTimes;
		_franticTapButton.PreFailDuration = _preFailDuration * (1f + ItemDataMgr.Instance.GetExtendTIADurationRatio()) * StageDataMgr.Instance.ExtendTIATutorialDurationRatio;

		// TugOfWar
		_franticTapButton.TugOfWarParams.Enable = _tugOfWarParams.Enable;
		_franticTapButton.TugOfWarParams.Latency = _tugOfWarParams.Latency;
		_franticTapButton.TugOfWarParams.DecreaseValue = _tugOfWarParams.DecreaseValue;

		_franticTapButton.WontFailButReduceHp = _wontFailButReduceHp;
		_franticTapButton.ReduceHpLatency = _reduceHpLatency;
		_franticTapButton.ReduceHpValue = _reduceHpValue;

		// Called last so the button starts with every value above.
		_franticTapButton.Initial();
	}

	public float FailDuration {
		set { _failDuration = value; }
		get { return _failDuration; }
	}

	public float ReduceHpValue {
		set { _reduceHpValue = value; }
		get { return _reduceHpValue; }
	}

	public float PreFailDuration {
		set { _preFailDuration = value; }
		get { return _preFailDuration; }
	}

	public float ReduceHpLatency {
		set { _reduceHpLatency = value; }
		get { return _reduceHpLatency; }
	}

	public bool WontFailButReduceHp {
		set { _wontFailButReduceHp = value; }
		get { return _wontFailButReduceHp; }
	}

}
