/*
 * Blinks InnerTrack while the object is enabled. It toggles every 0.2 seconds at first and every
 * 0.05 seconds from 0.5 seconds after enabling. Disabling stops the blinking, and destroying also
 * cancels the pending switch to the faster rate.
 */
using UnityEngine;

public class RunnerBossDangerTracks : MonoBehaviour
{
	public GameObject InnerTrack;

	public RunnerBossDangerTracks() { }

	protected virtual void OnEnable()
	{
		ShowDangerEffect();
		this.SetDelayCall( 0.5f, ShowVeryDangerEffect );
	}
	protected virtual void OnDisable()
	{
		Timer.Unregister( DoDangerEffect );
	}

	private void OnDestroy()
	{
		this.RemoveDelayCall(ShowVeryDangerEffect);
		Timer.Unregister( DoDangerEffect );
	}

	// Use this for initialization
	void Start ()
	{
	}

	public void ShowDangerEffect()
	{
		ShowInnerTrack();
		// Unregistering first keeps a single DoDangerEffect registration, so the two rates never
		// run together.
		Timer.Unregister( DoDangerEffect );
		Timer.Register( 0.2f, DoDangerEffect, -1, true );
	}

	public void ShowVeryDangerEffect()
	{
		ShowInnerTrack();
		Timer.Unregister( DoDangerEffect );
		Timer.Register( 0.05f, DoDangerEffect, -1, true );
	}

	private void DoDangerEffect()
	{
		if (InnerTrack.activeSelf == true)	HideInnerTrack();
		else								ShowInnerTrack();
	}

	private void ShowInnerTrack()
	{
		InnerTrack.SetActive( true );
	}

	private void HideInnerTrack()
	{
		InnerTrack.SetActive( false );
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
