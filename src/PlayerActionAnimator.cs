/*
 * Moves and turns the character by hand in FixedUpdate instead of using root motion: it slides the
 * rigidbody toward the stance point, or toward the attack stance at double speed while in attack
 * stance, and turns it toward the target at lookSpeed degrees per second. Setting Target raises
 * onTargetChanged with the old and new values before storing the new one. Awake finds the Animator
 * in its children and takes the character transform and rigidbody from it.
 */
using UnityEngine;
using UnityEngine.Assertions;
using DG.Tweening;

public class PlayerActionAnimator : MonoBehaviour
{
	public event System.Action<PlayerActionAnimator, Transform, Transform> onTargetChanged;

	[SerializeField]
	private Animator _animator;

	public Transform character;
	public Rigidbody characterBody;
	[SerializeField]
	private float lookSpeed = 90;
	[SerializeField]
	private float moveSpeed = 10;

	// target
	[SerializeField]
	private Transform target;
	public Transform Target {
		get {
			return target;
		}
		set {
			if (target != value) {
				if (onTargetChanged != null) {
					// Runs before assignment, so handlers reading Target still see the old value.
					onTargetChanged(this, target, value);
				}
				target = value;
			}
		}
	}

	// stance
	public Transform stance;
	public Transform attackStance;
	private bool atAttackStance;

	private PlayerActionController _actionControl;

	void Awake() {
		if (_animator == null) {
			_animator = GetComponentInChildren<Animator>();
		}
		if (_animator == null) {
			Debug.LogError("Cannot find Animator for player");
		} else {
			character = _animator.transform;
			characterBody = _animator.GetComponent<Rigidbody>();
		}
	}

	void OnDestroy() {
		if (_animator == null) {
			return;
		}
	}

	void FixedUpdate()
	{
		// don't use animation directly, do it manually
		float deltaTime = Time.fixedDeltaTime;

		// set position
		if (stance != null) {

			bool separateAttackStance = attackStance != null;

			// The attack stance is used only when the flag is set and a separate attack stance
			// transform exists.
			Vector3 destination = (atAttackStance && separateAttackStance) ? attackStance.position : stance.position;
			float speed = (atAttackStance && separateAttackStance) ? moveSpeed * 2 : moveSpeed;

			// In attack stance without a separate transform the character holds its position.
			bool movePosition = (!atAttackStance) || separateAttackStance;
			if (movePosition) {
				float distance = Vector3.Distance(character.position, destination);
				if (distance > 0.05f) {
					// Fraction of the remaining distance to cover this step: speed 10, dt 0.02 and
					// distance 4 give 0.05, while distances under 0.2 clamp to 1 and arrive;
					// within 0.05 no movement is made.
					float remain = Mathf.Clamp01(speed * deltaTime / distance);
					Vector3 position = Vector3.Lerp(character.position, destination, remain);
					// Keeps the current height so only horizontal position changes.
					position.y = character.position.y;
					// Clears physics velocity so it does not add motion on top of MovePosition.
					characterBody.velocity = Vector2.zero;
					characterBody.angularVelocity = Vector3.zero;
					characterBody.MovePosition(position);
				}
			}
		}

		// set rotation
		if (target != null) {
			Vector3 forward = character.forward;
			Vector3 destination = target.position - character.position;
			float offset = Vector3.Angle(forward, destination);
			float deltaFacing = lookSpeed * deltaTime;

			if (Mathf.Abs(offset) > 1) {
				// Lerp fraction is the allowed turn over the remaining angle: 90°/s × 0.02 s =
				// 1.8° against a 45° offset gives 0.04; within 1° no rotation is applied.
				Vector3 newForward = Vector3.Lerp(forward, destination, deltaFacing / offset);
				characterBody.MoveRotation(Quaternion.LookRotation(newForward));
			}
		}
	}

	public void SetAttackStance(bool value) {
		atAttackStance = value;
	}
}
