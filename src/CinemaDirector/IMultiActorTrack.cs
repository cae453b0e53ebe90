/*
 * Contract for a track bound to several actors, exposed as a List of Transform.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CinemaDirector
{
	public interface IMultiActorTrack
	{
		List<Transform> Actors { get; }
	}
}
