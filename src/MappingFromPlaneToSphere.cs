/*
 * Maps each listed object from a flat terrain onto a sphere: the Terrain point below it becomes
 * two angles from the plane's centre, a new pivot on the sphere is rotated by those angles, and
 * the object is parented there with its up pointing out from the sphere.
 */
using UnityEngine;

public class MappingFromPlaneToSphere : MonoBehaviour {

	const float UNIT_OF_EDGE = 10 * 1.0f;

	[SerializeField] 
	private Transform _sourcePlane;

	[SerializeField] 
	private Transform _goalSphere;

	[SerializeField] 
	private Transform[] _objectOnPlane;

	[SerializeField] 
	private float _distanceToGround = -2;




	void Update () {
	}

	public void DoMapping()
	{
		Vector3 _sourcePlaneCenterPosition = this._sourcePlane.transform.position;
		// Unity's default plane is 10 units wide at scale 1. Only the x scale is read, so the
		// plane is assumed to be square.
		float _sourcePlaneHalfEdgeLength = (UNIT_OF_EDGE * this._sourcePlane.localScale.x)/2;

		
		foreach(var obj in _objectOnPlane)
		{
			Ray ray = new Ray(obj.position, -obj.up);
			
			RaycastHit rayResult = new RaycastHit();

			// On a miss the object is only logged and stays unmapped.
			if(!Physics.Raycast(ray, out rayResult, Mathf.Infinity, LayerMask.GetMask("Terrain")))
			{
				Debug.Log("uh, why?");
			}
			else
			{
				
				float xDistanceToCenterOnPlane = rayResult.point.x - _sourcePlaneCenterPosition.x;
				float zDistanceToCenterOnPlane = rayResult.point.z - _sourcePlaneCenterPosition.z;

				// With a half edge of 10, a point 5 units from the centre gives 90°, and the
				// plane's edge gives 180°, which is the sphere's far side.
				float xDegree = (xDistanceToCenterOnPlane / _sourcePlaneHalfEdgeLength) * 180;
				float zDegree = (zDistanceToCenterOnPlane / _sourcePlaneHalfEdgeLength) * 180;

				Transform location = testAddPointOnSphere(xDegree, zDegree);	// 依照兩軸的角度旋轉座標
				obj.parent = location;
				obj.localPosition = Vector3.zero; 

				Vector3 normal = (obj.position - this._goalSphere.position).normalized;
				obj.up = normal;	// 調整至該兩軸的角度對應點的球體法向量

			}
			

		}

	}

	Transform testAddPointOnSphere(float relatedXDegree, float relatedZDegree)
	{
		GameObject locateToRotate = new GameObject();
		locateToRotate.transform.parent = this._goalSphere;
		locateToRotate.transform.localPosition = Vector3.zero;
		locateToRotate.transform.localRotation = Quaternion.identity;
		locateToRotate.transform.localScale = Vector3.one;


		// _distanceToGround, -2 by default, places the pivot that far inside the sphere's top
		// surface.
		float radius = this._goalSphere.GetComponent<SphereCollider>().radius * this._goalSphere.localScale.x;
		locateToRotate.transform.position = this._goalSphere.position + 
			(this._goalSphere.up * (radius + this._distanceToGround));

		locateToRotate.transform.RotateAround(this._goalSphere.position, locateToRotate.transform.right, relatedXDegree);
		locateToRotate.transform.RotateAround(this._goalSphere.position, locateToRotate.transform.forward, relatedZDegree);
	
		return locateToRotate.transform;

	}




}
