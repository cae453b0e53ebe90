/*
 * Configures a PreciseSwipeArea child with the swipe type, strict flag, area choice and a pre-fail
 * time. That time is stretched by the item ratio and a tutorial ratio chosen from teaching state,
 * and then the area is initialised.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Ellerel.UI.CustomStructure;

public class ProxyPreciseSwipeArea : BaseProxyIAWidget {
	static readonly bool STRICT_MODE = false;

	PreciseSwipeArea _preciseSwipeArea;

	[Tooltip("If players swipe the wrong direction, fail")]
	[SerializeField] bool _useWholeScreenArea;
	[SerializeField] float _preFailDuration;
	[SerializeField] ePreciseSwipeType _swipeType;

	protected override void InitialGameObject(GameObject go) {
		base.InitialGameObject(go);

		_preciseSwipeArea = _iaWidget as PreciseSwipeArea;

		if (_preciseSwipeArea == null) {
			Debug.LogError(this.name + " didn't have the IAWidget: PreciseSwipeArea");
			return;
		}

		// Untaught gives 1.8; a BIG swipe raises any untaught value to 2.5; TeachLrgTIANow forces
		// 1.8 whatever came before. A taught non-large swipe keeps 1.
		StageDataMgr.Instance.ExtendTIATutorialDurationRatio = StageDataMgr.Instance.AlreadyTeachSwipePattern ? 1 : 1.8f;
		if (_swipeType == ePreciseSwipeType.BIG) {
			StageDataMgr.Instance.ExtendTIATutorialDurationRatio = (StageDataMgr.Instance.ExtendTIATutorialDurationRatio == 1f) ? 1f : 2.5f;
		}
		if (StageDataMgr.Instance.TeachLrgTIANow == true) {
			StageDataMgr.Instance.ExtendTIATutorialDurationRatio = 1.8f;
		}

		_preciseSwipeArea.SwipeType = _swipeType;
		_preciseSwipeArea.StrictMode = STRICT_MODE;
		_preciseSwipeArea.UseWholeScreenArea = _useWholeScreenArea;
		// For example, 2 s, no item bonus and an untaught BIG swipe give 2 × 1 × 2.5 = 5 s.
		_preciseSwipeArea.PreFailDuration = _preFailDuration * (1f + ItemDataMgr.Instance.GetExtendTIADurationRatio()) * StageDataMgr.Instance.ExtendTIATutorialDurationRatio;

		_preciseSwipeArea.Initial();
	}

	public ePreciseSwipeType SwipeType {
		get { return _swipeType; }
	}
	
}
