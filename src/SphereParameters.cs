/*
 * A component whose empty Update does nothing each frame.
 */
using UnityEngine;

public class SphereParameters : MonoBehaviour {

	void Update () {
	}
}
