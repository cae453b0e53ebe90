/*
 * Configures a RailRoadButton child with a duration and attack type set from code, and exposes the
 * child's completion state. ProxyUITrain lists these proxies as stations.
 */
using Ellerel.UI.CustomStructure;
using UnityEngine;

public class ProxyRailRoadButton : BaseProxyIAWidget {
	RailRoadButton _railRoadButton;

	[SerializeField] bool drawGizmos = true;
	[SerializeField] float sphereGizmoRadius = 31.4f;

	/// <summary>
	/// Not serialized; set through the properties before initialisation, because they are copied
	/// into the button only then.
	/// </summary>
	float _duration;
	int _attackType;

	protected override void InitialGameObject(GameObject go) {
		base.InitialGameObject(go);

		_railRoadButton = _iaWidget as RailRoadButton;

		if (_railRoadButton == null) {
			Debug.LogError(this.name + " didn't have the IAWidget: RailRoadButton");
			return;
		}

		_railRoadButton.Duration = _duration;
		_railRoadButton.AttackType = _attackType;

		_railRoadButton.Initial();

	}

	public void OnDrawGizmos() {
		if(drawGizmos) {
			Gizmos.color = Color.white;
			Gizmos.DrawSphere(transform.position, sphereGizmoRadius);
		}
	}

	/// <summary>
	/// Reads the child button, so it needs InitialGameObject to have assigned it.
	/// </summary>
	public bool IsComplete {
		get { return _railRoadButton.IsComplete; }
	}

	public RailRoadButton RailRoadButton {
		get { return _railRoadButton; }
	}

	public float Duration {
		set { _duration = value; }
		get { return _duration; }
	}

	public int AttackType {
		set { _attackType = value; }
		get { return _attackType; }
	}
}
