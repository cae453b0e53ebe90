/*
 * Finds a named rig transform on the player or on the current target enemy and moves the proxy's
 * widget instance to that rig's screen position during play. Initial resets the target and turns
 * following back on. Start looks up the RigDictionary and the rig. UpdatePosition projects the rig
 * each frame. If the type is NONE, or no character, dictionary or rig name matches, _followTarget
 * stays null and UpdatePosition does nothing.
 */
using UnityEngine;
using Ellerel.UI.CustomStructure;

namespace Ellerel.UI.CustomStructure {

	[System.Serializable]
	public class FollowCustomRigWorldObject {
		[SerializeField] private eFollowTargetType _followTargetType;
		[SerializeField] private string _rigName;

		[HeaderAttribute("↓These are not for editing, they're for debugging.")]
		[SerializeField] private Transform _followTarget;
		/// <summary>
		/// Clearing this through IsFollowing pauses updates but keeps the resolved target.
		/// </summary>
		[SerializeField] private bool _isFollowing = true;

		private RigDictionary _rigDictionary;
		private BaseProxyIAWidget _iaWidget;

		public void Initial(BaseProxyIAWidget iaWidget) {
			_iaWidget = iaWidget;

			_followTarget = null;
			_isFollowing = true;
		}

		public void Start() {
			if (!Application.isPlaying) {
				return;
			}

			if (_followTargetType == eFollowTargetType.NONE) {
				return;
			}

			if (_followTargetType == eFollowTargetType.PLAYER) {
				if (PlayerCtrlPhase4.Instance != null) {
					_rigDictionary = PlayerCtrlPhase4.Instance.AM.GetComponent<RigDictionary>();
				}
			}
			else if (_followTargetType == eFollowTargetType.TARGET_ENEMY) {
				if (PrototypePhase4Manager.Instance.CurrentTargetEnemy != null) {
					_rigDictionary = PrototypePhase4Manager.Instance.CurrentTargetEnemy.AM.GetComponent<RigDictionary>();
				}
			}

			if (_rigDictionary == null) {
				return;
			}

			// Passed unchanged to the dictionary lookup; an unknown name ends the search without a
			// target.
			Transform rigTransform = _rigDictionary.FindRigTransformByName(_rigName);

			if (rigTransform == null) {
				return;
			}

			_followTarget = rigTransform;

			UpdatePosition();
		}

		public void UpdatePosition() {
			if (!Application.isPlaying) {
				return;
			}

			if (_followTargetType == eFollowTargetType.NONE) {
				return;
			}

			if (!_isFollowing) {
				return;
			}

			if (_followTarget == null) {
				return;
			}

			// Screen position
			Vector3 pos = _followTarget.position;
			// When curved world is on, the point is bent with the cylindrical transform before
			// projection, so the widget matches where the bent geometry is drawn.
			if (CurvedWorld_Assistant.IsCurvedWorldEnabled()) {
				pos = VacuumShaders.CurvedWorld.CurvedWorld_Controller.get.TransformPoint(pos, VacuumShaders.CurvedWorld.BEND_TYPE.cylindrical);
			}

			pos = Camera.main.WorldToScreenPoint(pos);
			// WorldToScreenPoint puts the camera distance in z; it is cleared so only the screen x
			// and y position the widget.
			pos.z = 0f;

			// The spawned instance is moved, not the proxy itself.
			_iaWidget._goInstance.transform.position = pos;
		}

		public bool IsFollowing {
			get { return _isFollowing; }
			set { _isFollowing = value; }
		}
	}



}
