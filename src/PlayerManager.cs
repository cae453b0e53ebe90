/*
 * Gathers the player's components so other code can reach them through one object, each through a
 * read-only property. Awake fills any reference left empty in the inspector, looking up the action
 * controller, action animator and target on this GameObject and the others in its children. When
 * Awake itself finds the TargetComponent and a TargetFacing is present, it subscribes so the
 * facing component receives each upcoming target.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{	
	[SerializeField]
	private PlayerActionController _actionControl;
	public PlayerActionController ActionControl {
		get {
			return _actionControl;
		}
	}
	// Adding new class may be better

	[SerializeField]
	private PlayerActionAnimator _actionAnimator;
	public PlayerActionAnimator ActionAnimator {
		get {
			return _actionAnimator;
		}
	}

	[SerializeField]
	private ActionEventManager _actionEvents;
	public ActionEventManager ActionEvents {
		get {
			return _actionEvents;
		}
	}

    [SerializeField]
	private RigDictionary _rigDictionary;
	public RigDictionary RigDictionary {
		get {
			return _rigDictionary;
		}
	}

	[SerializeField]
	private Animator _animator;
	public Animator Animator {
		get {
			return _animator;
		}
    }

	[SerializeField]
	private AnimatorEventManager _animatorEvents;
	public AnimatorEventManager AnimatorEvents {
		get {
			return _animatorEvents;
		}
	}

	[SerializeField]
	private TargetComponent _target;
	public TargetComponent TargetControl {
		get {
			return _target;
		}
	}

	void Awake () {
		// Inspector-assigned references are kept; lookups only fill nulls.
		if (_actionControl == null) {
			_actionControl = GetComponent<PlayerActionController>();
		}

		if (_actionAnimator == null) {
			_actionAnimator = GetComponent<PlayerActionAnimator>();
		}

		if (_actionEvents == null) {
			_actionEvents = GetComponentInChildren<ActionEventManager>();
		}

		if (_animator == null) {
			_animator = GetComponentInChildren<Animator>();
		}

		if (_animatorEvents == null) {
			_animatorEvents = GetComponentInChildren<AnimatorEventManager>();
		}

		if (_rigDictionary == null) {
			_rigDictionary = GetComponentInChildren<RigDictionary>();
		}

		// The facing hookup happens only when the target was found here, not when it was assigned
		// in the inspector.
		if (_target == null) {
			_target = GetComponent<TargetComponent>();
			if (_target != null) {
				TargetFacing facing = GetComponent<TargetFacing>();
				if (facing != null) {
					// Passes NextTarget from the target component to the facing component.
					_target.onTargetWillChange += (TargetComponent t) => { facing.SetTarget(t.NextTarget); };
				}
			}
		}
	}
}
