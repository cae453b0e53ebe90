/*
 * A scene-placed proxy that creates a widget prefab as its child, configures the child's
 * BaseIAWidget and relays that widget's fail, success and progress events through its own events.
 * Initial must run before StartRunning: it removes any edit-mode preview, creates the runtime
 * instance and calls InitialGameObject, which subclasses override to set up their concrete widget
 * type. In edit mode, Update creates or removes a preview copy as _showPreview changes. In play
 * mode, Update keeps the instance on a rig through FollowCustomRigWorldObject. Activate and
 * Deactivate switch the instance's active state.
 */
using UnityEngine;
using Ellerel.UI.CustomStructure;

[ExecuteInEditMode]
public class BaseProxyIAWidget : BaseIAWidget
{
	/// <summary>
	/// Required: Initial and the edit-mode preview both log an error and stop when this is null.
	/// </summary>
	[SerializeField] protected GameObject _prefab;

	/// <summary>
	/// Internal so FollowCustomRigWorldObject can move this instance directly.
	/// </summary>
	internal GameObject _goInstance = null;
	/// <summary>
	/// After Initial this is the runtime instance's widget; in edit mode it is the preview's.
	/// StartRunning, the event subscriptions and IAWidget all go through it.
	/// </summary>
	protected BaseIAWidget _iaWidget = null;

	[SerializeField] protected CustomCommonParametersOfIAWIdget _commonParameters;
	[SerializeField] protected FollowCustomRigWorldObject _followCustomWorldObject;
	[SerializeField] protected bool _showPreview = false;

	protected GameObject _goPreview = null;

	/// <summary>
	/// Sealed so subclasses hook in only through InitialGameObject. The preview is destroyed first
	/// so a preview and a runtime instance never sit under the proxy together.
	/// </summary>
	public sealed override void Initial() {
		base.Initial();

		if (_prefab == null) {
			Debug.LogError(this.name + " didn't assign a prefab for initializing.");
			return;
		}

		_followCustomWorldObject.Initial(this);

		Destroy(_goPreview);
		_goInstance = Instantiate(_prefab);
		_goInstance.transform.SetParent(this.transform, false);

		// Only the prefab root is searched; without a BaseIAWidget there, _iaWidget stays null and
		// InitialGameObject logs and returns.
		_iaWidget = _goInstance.GetComponent<BaseIAWidget >();
		InitialGameObject(_goInstance);
	}

	protected virtual void InitialGameObject(GameObject go) {
		if (_iaWidget == null) {
			Debug.LogError(this.name + " doesn't have a BaseIAWidget.");
			return;
		}
		_iaWidget.transform.localScale = _commonParameters.CustomScale;

		// These handlers re-raise the child's outcome on the proxy; OnDestroy removes the same
		// three.
		_iaWidget.OnFailEvents += DoFailProcess;
		_iaWidget.OnSuccessfulEvents += DoSuccessProcess;
		_iaWidget.OnProgressSuccessfulEvents += OnProgressSuccessfulHandler;
	}

	/// <summary>
	/// The follow helper resolves its rig before the child starts, so the first UpdatePosition can
	/// already place the widget.
	/// </summary>
	public override void StartRunning() {
		base.StartRunning();

		_followCustomWorldObject.Start();
		_iaWidget.StartRunning();

		if (OnStartRunningEvents != null) {
			OnStartRunningEvents(_iaWidget);
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if (_iaWidget != null) {
			_iaWidget.OnFailEvents -= DoFailProcess;
			_iaWidget.OnSuccessfulEvents -= DoSuccessProcess;
			_iaWidget.OnProgressSuccessfulEvents -= OnProgressSuccessfulHandler;
		}

		// Outside play mode the deferred Destroy is not allowed, so the editor path uses
		// DestroyImmediate.
		if (Application.isPlaying) {
			Destroy(_goInstance);
			Destroy(_goPreview);
		} else {
			DestroyImmediate(_goInstance);
			DestroyImmediate(_goPreview);
		}
	}


	private void OnProgressSuccessfulHandler(BaseIAWidget widget) {
		DoProgressSuccessProcess();
	}

	/// <summary>
	/// Listeners receive the child widget, not this proxy.
	/// </summary>
	public sealed override void DoProgressSuccessProcess() {
		base.DoProgressSuccessProcess();

		if (OnProgressSuccessfulEvents != null) {
			OnProgressSuccessfulEvents(_iaWidget);
		}
	}
	public sealed override void DoSuccessProcess() {
		base.DoSuccessProcess();

		if (OnSuccessfulEvents != null) {
			OnSuccessfulEvents();
		}
	}
	public sealed override void DoFailProcess() {
		// With this debug flag set, a failure is reported as a success and the base fail handling
		// is skipped.
		if (DEBUG_AUTO_COMPLETE) {
			DoSuccessProcess();
			return;
		}

		base.DoFailProcess();

		if (OnFailEvents != null) {
			OnFailEvents();
		}
	}

	public sealed override void Activate() {
		base.Activate();

		if (_goInstance != null) {
			_goInstance.SetActive(true);
		}
	}
	public sealed override void Deactivate() {
		base.Deactivate();

		if (_goInstance != null) {
			_goInstance.SetActive(false);
		}
	}

	public override void Update() {
		base.Update();

		EditorUpdate();
		_followCustomWorldObject.UpdatePosition();
	}

	private void EditorUpdate() {
		if (Application.isPlaying) return;

		// The preview uses the same InitialGameObject as runtime, so it shows the configured scale
		// and the subclass parameters.
		if (_showPreview && _goPreview == null) {
			if (_prefab == null) {
				Debug.LogError(this.name + " didn't assign a prefab for initializing.");
				_showPreview = false;
				return;
			}
			_goPreview = Instantiate(_prefab);
			_goPreview.transform.SetParent(this.transform, false);

			_iaWidget = _goPreview.GetComponent<BaseIAWidget>();
			InitialGameObject(_goPreview);
		}

		if (!_showPreview && _goPreview != null) {
			DestroyImmediate(_goPreview);
		}
	}

	/// <summary>
	/// Null until Initial, or until a preview exists in edit mode.
	/// </summary>
	public BaseIAWidget IAWidget {
		get { return _iaWidget; }
	}

}
namespace Ellerel.UI.CustomStructure {
	[System.Serializable]
	public class CustomCommonParametersOfIAWIdget {
		/// <summary>
		/// Copied into the child's localScale by InitialGameObject.
		/// </summary>
		[SerializeField] private Vector3 _customScale = Vector3.one;

		public Vector3 CustomScale {
			get { return _customScale; }
		}
	}
}
