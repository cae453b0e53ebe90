using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset listing the states of one animator controller by full path ("Base Layer.Idle") with the
/// motion each plays, so debug tools can name the state behind an AnimatorStateInfo.fullPathHash.
/// </summary>
public class AnimatorStateDescription : ScriptableObject
{
	[Serializable]
	public class StateEntry
	{
		public string FullPath;
		public Motion Motion;
	}

	[SerializeField]
	public StateEntry[] _states = new StateEntry[0];

	private Dictionary<int, StateEntry> _byHash;

	private StateEntry Find(int fullPathHash)
	{
		if (_byHash == null)
		{
			_byHash = new Dictionary<int, StateEntry>();
			foreach (StateEntry entry in _states)
			{
				if (entry == null || string.IsNullOrEmpty(entry.FullPath))
				{
					continue;
				}
				int hash = Animator.StringToHash(entry.FullPath);
				// The first entry for a path wins.
				if (!_byHash.ContainsKey(hash))
				{
					_byHash.Add(hash, entry);
				}
			}
		}
		StateEntry found;
		_byHash.TryGetValue(fullPathHash, out found);
		return found;
	}

	/// <summary>
	/// The state's full path, or an empty string for a hash not in this description.
	/// </summary>
	public string GetFullPath(int fullPathHash)
	{
		StateEntry entry = Find(fullPathHash);
		return entry != null ? entry.FullPath : string.Empty;
	}

	/// <summary>
	/// The motion the described controller plays in that state, or null when the state is not
	/// listed. Overrides of the given animator are not applied here.
	/// </summary>
	public Motion GetMotion(int fullPathHash, Animator animator)
	{
		StateEntry entry = Find(fullPathHash);
		return entry != null ? entry.Motion : null;
	}
}
