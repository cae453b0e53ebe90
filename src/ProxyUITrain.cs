using UnityEngine;
using Ellerel.UI.CustomStructure;

public class ProxyUITrain : BaseProxyIAWidget {
	[SerializeField] ProxyRailRoadButton[] _proxyStations;

	UITrain _uITrain;

	[SerializeField] float _speed = 200f;
	[SerializeField] bool _allowDragInput = true;

	protected override void InitialGameObject(GameObject go) {
		base.InitialGameObject(go);

		_uITrain = _iaWidget as UITrain;

		if (_uITrain == null) {
			Debug.LogError(this.name + " didn't have the IAWidget: UITrain");
			return;
		}

		StageDataMgr.Instance.ExtendTIATutorialDurationRatio = StageDataMgr.Instance.AlreadyTeachTrailPattern ? 1 : 2;
		// The speed is divided, not multiplied, so a longer allowance means a slower train.
		// Example: 200 / 1.25 / 2 = 80, and it never drops below 10.
		float speed = _speed / (1f + ItemDataMgr.Instance.GetExtendTIADurationRatio()) / StageDataMgr.Instance.ExtendTIATutorialDurationRatio;		speed = Mathf.Max(10f, speed);

		_uITrain.Speed = speed;
		_uITrain.AllowDragInput = _allowDragInput;

		for (int i = 0; i < _proxyStations.Length; i++) {
			// Stations are appended to the list; ones already present are skipped, so calling this
			// again for the preview and then the instance does not add the same stations twice.
			if (!_uITrain.Stations.Contains(_proxyStations[i]))
				_uITrain.Stations.Add(_proxyStations[i]);
		}

		_uITrain.Initial();
	}

	public void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(this.transform.position, 0.65f);
	}
}
