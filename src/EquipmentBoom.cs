/*
 * Breaks a piece of equipment into physics pieces. Awake makes every child Rigidbody kinematic
 * with collisions off, so the pieces hang still on their parent. Boom or RandomBoom later
 * unparents the object, frees the pieces with a push and destroys the whole object after a delay.
 * The three-argument Boom stores its values, which the parameterless Boom then uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class EquipmentBoom : MonoBehaviour
{

	IList<Rigidbody> _parts;
	IList<Collider> _colliders;
	Vector3 _force = Vector3.zero;

	Vector3 forceDirection = Vector3.zero ;
	float mass = 1.0f;
	
	float brokenPiecesDisappearTime = 2.5f;

	void Awake()
	{
		_parts = GetComponentsInChildren<Rigidbody>();
		_colliders = GetComponentsInChildren<Collider>();

		foreach (Rigidbody part in _parts)
		{
			part.isKinematic = true;
			part.detectCollisions = false;
		}

		for (int i = 0; i < _colliders.Count; i++)
		{
			_colliders[i].isTrigger = false;
			// Every collider but the last two ignores all colliders, so the pieces don't push each
			// other apart; the last two still collide with each other.
			if (i < _colliders.Count-2) {
				for (int j = 0; j < _colliders.Count; j++) {
					Physics.IgnoreCollision(_colliders [i], _colliders [j]);
				}
			}
		}
	}

	void Start()
	{
		
	}

	public void Boom(Vector3 _forceDirection, float _mass ,float _brokenPiecesDisappearTime)
	{

		forceDirection = _forceDirection;
		mass = _mass;
		brokenPiecesDisappearTime = _brokenPiecesDisappearTime;

		Boom ();
	}

	public void Boom()
	{

		transform.SetParent (null);// 脫離父類，避免掛在敵人玩家身上消失


		foreach (Rigidbody part in _parts)
		{
			part.isKinematic = false;
			part.detectCollisions = true;
			part.mass = mass;
			part.velocity = Vector3.zero;
			part.AddForce(forceDirection, ForceMode.Impulse);
		}

		Invoke ("Clear", brokenPiecesDisappearTime);

	}
	public void RandomBoom()
	{
		
		transform.SetParent (null);// 脫離父類，避免掛在敵人玩家身上消失
		
		foreach (Rigidbody part in _parts)
		{
			part.isKinematic = false;
			part.detectCollisions = true;
			part.useGravity = true;
			part.mass = 1.0f;
			part.velocity = Vector3.zero;
			float angleX = Random.RandomRange(-50.0f,50.0f);
			float angleY = Random.RandomRange(-50.0f,50.0f);
			float angleZ = Random.RandomRange(-50.0f,50.0f);
			forceDirection = new Vector3(angleX, angleY, angleZ );
			part.AddForce(forceDirection, ForceMode.VelocityChange);
		}
		
		// This also overwrites the stored delay that later Boom calls use.
		brokenPiecesDisappearTime = 1.5f;
		Invoke ("Clear", brokenPiecesDisappearTime);
		
	}
	
	
	void Clear()
	{
		Destroy (gameObject);
	}

	void Update () {
		
	}
}
