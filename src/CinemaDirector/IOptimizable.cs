/*
 * Internal contract with a settable CanOptimize flag and an Optimize method.
 */
using UnityEngine;

namespace CinemaDirector
{
    internal interface IOptimizable
    {
	    bool CanOptimize { get; set; }
	    void Optimize();
	}
}
