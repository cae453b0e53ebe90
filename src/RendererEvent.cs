/*
 * Logs each time any camera starts or stops rendering this object.
 */
using UnityEngine;

public class RendererEvent : MonoBehaviour {

	void OnBecameInvisible ()
	{
		Debug.Log("OnBecameInvisible");
	}

	void OnBecameVisible ()
	{
		Debug.Log("OnBecameVisible");
	}
}
