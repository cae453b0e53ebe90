/*
 * Configures a SimpleAnimStraightLine child with start and end rects and fade settings. It calls
 * the child's Update after the proxy's own each frame.
 */
using UnityEngine;

using Ellerel.UI.CustomStructure;

public class ProxySimpleAnimStraightLine : BaseProxyIAWidget {
	SimpleAnimStraightLine _simpleAnimStraightLine;

	[SerializeField] RectTransform _rtEnd;
	[SerializeField] RectTransform _rtStart;

	[SerializeField] bool _doFadeOutOnFailed;
	[SerializeField] float _animFadeInDuration = 0.5f;
	[SerializeField] float _animFadeOutDuration = 0.25f;

	protected override void InitialGameObject(GameObject go) {
		base.InitialGameObject(go);

		_simpleAnimStraightLine = _iaWidget as SimpleAnimStraightLine;

		if (_simpleAnimStraightLine == null) {
			Debug.LogError(this.name + " didn't have the IAWidget: SimpleAnimStraightLine");
			return;
		}

		// Unlike the other proxies, Initial runs here before the endpoints and fade values are
		// assigned.
		_simpleAnimStraightLine.Initial();
		_simpleAnimStraightLine.RtEnd = _rtEnd;
		_simpleAnimStraightLine.RtStart = _rtStart;
		_simpleAnimStraightLine.FadeOutOnFailed = _doFadeOutOnFailed;
		_simpleAnimStraightLine.AnimFadeInDuration = _animFadeInDuration;
		_simpleAnimStraightLine.AnimFadeOutDuration = _animFadeOutDuration;
	}

	public override void Update() {
		base.Update();

		if (_simpleAnimStraightLine != null) {
			_simpleAnimStraightLine.Update();
		}
	}

	public void OnDrawGizmos() {
		Gizmos.color = Color.green;
		// Draws the configured path in the scene view; both rects must be assigned.
		Gizmos.DrawLine(_rtStart.position, _rtEnd.position);
	}
}
