using Ellerel.Character.CustomStructure;
using System;
using UnityEngine;

public class StateNameDescription : ScriptableObject 
{
	[SerializeField]
	private StateNamePair[]		_stateNamePair;
	[SerializeField]
	private string				_descriptionName = "DescriptionNameHere";

	public StateNameDescription()
	{

	}


	/// <summary>
	/// Returns the FullType of the first pair whose Name matches exactly, or an empty string after
	/// a log line when none match.
	/// </summary>
	public string GetFullType(string stateName)
	{
		foreach(StateNamePair namePair in this._stateNamePair)
		{
			if(namePair.Name.CompareTo(stateName) == 0)
			{ return namePair.FullType; }
		}

		Debug.Log("Can't find state: " + stateName);
		return string.Empty;
	}
}
