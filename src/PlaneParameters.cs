/*
 * Runs in the editor as well as in play, and sizes the linked sphere so its surface area matches
 * this plane's area.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlaneParameters : MonoBehaviour {

	const float UNIT = 10 * 1.0f;

	[SerializeField] float _sphereRadius;

	[SerializeField] Transform _relatedSphere;

	void Update ()
	{
		
		float _theAreaOfPlane = UNIT * transform.localScale.x * (UNIT * transform.localScale.z);
		// From 4πr² = area: a plane scaled 1×1 has an area of 100, so r ≈ 2.82 and the sphere
		// scale 2r ≈ 5.64.
		_sphereRadius = Mathf.Sqrt(_theAreaOfPlane/Mathf.PI/4);

		if(this._relatedSphere != null)
			this._relatedSphere.transform.localScale = new Vector3(_sphereRadius*2, _sphereRadius*2, _sphereRadius*2);
	}

}
