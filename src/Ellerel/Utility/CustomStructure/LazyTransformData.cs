/*
 * Captures a transform's parent and its local scale, position and rotation at construction.
 * SetLocalTransform writes the saved local values onto any target, but the parent is only exposed,
 * not reapplied.
 */
using UnityEngine;

namespace Ellerel.Utility.CustomStructure {
	internal class LazyTransformData {

		private Transform _parent = null;
		private Vector3 _localScale = Vector3.one;
		private Vector3	_localPosition = Vector3.zero;
		private Quaternion _localRotation = Quaternion.identity;

		public Transform Parent { get { return _parent; } }

		public LazyTransformData(Transform t) {
			_parent = t.parent;
			_localScale = t.localScale;
			_localPosition = t.localPosition;
			_localRotation = t.localRotation;
		}
		public void SetLocalTransform(Transform target) {
			target.localScale = _localScale;
			target.localPosition = _localPosition;
			target.localRotation = _localRotation;
		}
	}
}
