/*
 * Pairs a serialized display name with a serialized value; the test panel shows Name in dropdowns
 * and acts on Content.
 */
using UnityEngine;

[System.Serializable]
public class GenericStringPair<T>
{
	[SerializeField]
	private string _name;

	[SerializeField]
	private T _content;

	public T Content
	{
		get { return _content; }
		set { _content = value; }
	}

	public string Name
	{
		get { return _name; }
		set { _name = value; }
	}
}

namespace Ellerel.UI.CustomStructure
{
	[System.Serializable]
	public class GameObjectStringPair : GenericStringPair<GameObject>
	{
	}

	[System.Serializable]
	public class StringStringPair : GenericStringPair<string>
	{
	}

	[System.Serializable]
	public class CustomEnemyCtrlEventStringPair : GenericStringPair<CustomEnemyCtrlEvent>
	{
	}

	[System.Serializable]
	public class CustomUnityEventStringPair : GenericStringPair<UnityEngine.Events.UnityEvent>
	{
	}
}

/// <summary>
/// A UnityEvent that passes the chosen enemy controller to Inspector-wired actions.
/// </summary>
[System.Serializable]
public class CustomEnemyCtrlEvent : UnityEngine.Events.UnityEvent<EnemyCtrlPhase4>
{
}
