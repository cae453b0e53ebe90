using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animator helpers of the game: a callback when the animator leaves a state, and the reset of a
/// hurt enemy's animator.
/// </summary>
public static class AnimatorExtensions
{
	/// <summary>
	/// Calls onTransitionStart once, when the animator's layer moves on from the named state to
	/// another one.
	/// </summary>
	public static void AddNextTransitionStartEvent(this Animator animator, int layer, string state, Action onTransitionStart)
	{
		var watcher = animator.GetComponent<AnimatorStateExitWatcher>() ?? animator.gameObject.AddComponent<AnimatorStateExitWatcher>();
		watcher.Add(animator, layer, state, onTransitionStart);
	}

	/// <summary>
	/// Puts the animator back to its controller's default state, out of the hurt state it was
	/// left in.
	/// </summary>
	public static void Rebind_AC_HurtState(this Animator animator)
	{
		animator.Rebind();
	}
}

/// <summary>
/// Watches an animator each frame for the moment it leaves a state, for AddNextTransitionStartEvent.
/// </summary>
public class AnimatorStateExitWatcher : MonoBehaviour
{
	class Watch
	{
		public Animator animator;
		public int layer;
		public string state;
		public bool entered;
		public Action callback;
	}

	readonly List<Watch> _watches = new List<Watch>();

	public void Add(Animator animator, int layer, string state, Action callback)
	{
		_watches.Add(new Watch { animator = animator, layer = layer, state = state, callback = callback });
	}

	void LateUpdate()
	{
		foreach (var w in _watches.ToArray())
		{
			if (w.animator == null) { _watches.Remove(w); continue; }
			bool inState = w.animator.GetCurrentAnimatorStateInfo(w.layer).IsName(w.state);
			if (inState) { w.entered = true; continue; }
			if (!w.entered) continue;
			_watches.Remove(w);
			w.callback();
		}
	}
}
