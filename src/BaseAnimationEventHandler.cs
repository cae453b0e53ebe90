using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Base of the components that receive animation clip events by method name. It holds the
/// animator on the same object, the sound and hit-effect events every character's clips share,
/// and EventPreProcess, which the handlers call first to drop repeated events.
/// </summary>
public class BaseAnimationEventHandler : MonoBehaviour
{
	protected Animator _animator;

	/// <summary>
	/// Handler and parameters of each event already handled this frame. Two clips blended in the
	/// same state both fire their copy of an event; only the first one is handled.
	/// </summary>
	private readonly HashSet<string> _handledThisFrame = new HashSet<string>();
	private int _handledFrame = -1;

	protected virtual void Awake()
	{
		_animator = GetComponent<Animator>();
	}

	/// <summary>
	/// True when the event should be handled: false for an event that the same handler already
	/// handled with the same parameters this frame.
	/// </summary>
	protected bool EventPreProcess(Action<AnimationEvent> handler, AnimationEvent e)
	{
		if (handler == null || e == null)
		{
			return false;
		}
		if (_handledFrame != Time.frameCount)
		{
			_handledFrame = Time.frameCount;
			_handledThisFrame.Clear();
		}
		string key = handler.Method.Name + "|" + e.stringParameter + "|" + e.intParameter + "|" + e.floatParameter;
		return _handledThisFrame.Add(key);
	}

	/// <summary>
	/// Plays the FMOD event named in stringParameter at this object.
	/// </summary>
	protected virtual void FMOD_PlayOneShot(AnimationEvent e)
	{
		FMODAudioManager.Get().PlayOneShot(e.stringParameter);
	}

	/// <summary>
	/// Loop sounds: an empty stringParameter means the default loop sound.
	/// </summary>
	protected virtual void FMOD_PlayLoopSound(AnimationEvent e)
	{
		FMODAudioManager.Get().PlayLoopSound(LoopSoundName(e));
	}

	protected virtual void FMOD_StopLoopSound(AnimationEvent e)
	{
		FMODAudioManager.Get().StopLoopSound(LoopSoundName(e));
	}

	protected virtual void FMOD_CueLoopSound(AnimationEvent e)
	{
		FMODAudioManager.Get().CueLoopSound(LoopSoundName(e));
	}

	private static string LoopSoundName(AnimationEvent e)
	{
		return string.IsNullOrEmpty(e.stringParameter) ? null : e.stringParameter;
	}

	/// <summary>
	/// Next queued attack of a timed-input (TIA) pattern; only enemies queue those.
	/// </summary>
	protected virtual void TryPopNextAttackAnimation_TIA(AnimationEvent e)
	{
	}

	/// <summary>
	/// Shakes the camera; stringParameter is the JSON {"intensity", "decay", "degree"}.
	/// </summary>
	protected virtual void CameraShakeEventHandler(AnimationEvent e)
	{
		if (string.IsNullOrEmpty(e.stringParameter))
		{
			return;
		}
		JsonData json = JsonMapper.ToObject(e.stringParameter);
		CameraShakeEffect.Shake((float)json["intensity"], (float)json["decay"], (int)json["degree"]);
	}

	/// <summary>
	/// Plays a particle once: the HitEffectEventData given as the event's object on this
	/// character's rig, else the effect named in stringParameter at this character's position.
	/// </summary>
	protected virtual void PlayOnceEffect(AnimationEvent e)
	{
		HitEffectEventData data = e.objectReferenceParameter as HitEffectEventData;
		if (data != null)
		{
			RigDictionary rigs = _animator != null ? _animator.GetComponent<RigDictionary>() : GetComponent<RigDictionary>();
			if (rigs != null)
			{
				HamsterdamEffects.Get().EnableOnceParticle(data, rigs);
			}
			return;
		}
		if (!string.IsNullOrEmpty(e.stringParameter))
		{
			HamsterdamEffects.Get().EnableOnceParticle(e.stringParameter, transform.position);
		}
	}

	/// <summary>
	/// Plays a hit particle on this character's own rig: the HitEffectEventData given as the
	/// event's object (with its sound), else the JSON {"effectName", "rigName", "rotation"}.
	/// </summary>
	public virtual void HitEffect(AnimationEvent e)
	{
		RigDictionary rigs = _animator != null ? _animator.GetComponent<RigDictionary>() : GetComponent<RigDictionary>();
		if (rigs == null)
		{
			return;
		}
		HitEffectEventData data = e.objectReferenceParameter as HitEffectEventData;
		if (data != null)
		{
			HamsterdamEffects.Get().EnableOnceParticle(data, rigs);
			return;
		}
		if (string.IsNullOrEmpty(e.stringParameter))
		{
			return;
		}
		JsonData json = JsonMapper.ToObject(e.stringParameter);
		if (!json.ContainsKey("effectName") || !json.ContainsKey("rigName"))
		{
			return;
		}
		Transform rig = rigs.FindRigTransformByName((string)json["rigName"]);
		if (rig == null)
		{
			return;
		}
		float rotation = json.ContainsKey("rotation") ? (float)json["rotation"] : float.MinValue;
		HamsterdamEffects.Get().EnableOnceParticle((string)json["effectName"], rig.position, rotation);
	}
}
