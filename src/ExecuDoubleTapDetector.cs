/*
 * Turns two taps on this object's collider within 0.3 seconds into an execution of the enemy three
 * parents up. This only happens while the menu's double-tap option is on and the enemy is alive. A
 * first tap starts DoubleTapTimer, which clears TapOnce when it ends.
 */
using UnityEngine;
using System.Collections;
using  Lean;

public class ExecuDoubleTapDetector : MonoBehaviour
{
	EnemyCtrlPhase4 _Enemy;

	bool TapOnce = false;

	public LayerMask LayerMask = ~4;

	protected virtual void OnEnable()
	{
		LeanTouch.OnFingerTap      += OnTapMe;
	}
	
	protected virtual void OnDisable()
	{
		LeanTouch.OnFingerTap      -= OnTapMe;
	}

	void Start () {
		// Needs exactly that hierarchy depth, or the parent walk throws.
		_Enemy = transform.parent.transform.parent.transform.parent.GetComponent<EnemyCtrlPhase4> ();
	}

	public void OnTapMe(LeanFinger finger) {

		if(!SceneMenuMgr.Instance.DoubleTapToExecution)return;
		if(_Enemy.IsDead)return;

		
		Ray ray = finger.GetRay();
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast (ray, out hit, float.PositiveInfinity, LayerMask)) 
		{
			
			// RaycastAll finds this collider even when it is behind other colliders in the mask.
			RaycastHit[] hits = Physics.RaycastAll (ray, float.PositiveInfinity, LayerMask);
			
			for (int i = 0; i < hits.Length; i++) {
				if (hits [i].collider.gameObject == gameObject) 
				{
					if(TapOnce)
					{
						StopCoroutine("DoubleTapTimer");
						TapOnce = false;
						PlayerCtrlPhase4.Instance.Execution( _Enemy ,null);
					}
					else
					{
						TapOnce = true;
						StopCoroutine("DoubleTapTimer");
						StartCoroutine("DoubleTapTimer");
					}
					break;
				}
			}

		}
	}

	IEnumerator DoubleTapTimer()
	{
		yield return new WaitForSeconds(0.3f);
		TapOnce = false;
	}
	
	void Update () {
		
	}
}
