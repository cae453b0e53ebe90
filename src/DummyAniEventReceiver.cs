/*
 * Overrides the four FMOD sound handlers and HitEffect from BaseAnimationEventHandler with empty
 * bodies, so calls to them on this receiver do nothing.
 */
using UnityEngine;

public class DummyAniEventReceiver : BaseAnimationEventHandler
{
	protected override void FMOD_PlayOneShot(AnimationEvent e)
	{}
	protected override void FMOD_PlayLoopSound(AnimationEvent e)
	{}
	protected override void FMOD_StopLoopSound(AnimationEvent e)
	{}
	protected override void FMOD_CueLoopSound(AnimationEvent e)
	{}
	/// <summary>
	/// HitEffect is public, unlike the sound handlers, and is emptied the same way.
	/// </summary>
	public override void HitEffect(AnimationEvent e)
	{
	}
}
