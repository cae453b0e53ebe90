using Ellerel.Parameter.CustomStructure;
using UnityEngine;

/// <summary>
/// This is a description for the "FMODAudioManager". Set all FMOD events 
/// and properties to this description.
/// </summary>
public class FMODAudioDescription : ScriptableObject
{
	[SerializeField]
	private FMODConditionDefine[]	_fmodConditionDefine;
	[SerializeField]
	private bool					_autoRefresh = true;
	/// <summary>
	/// The sfx vca volume. 
	/// Using percentage to present.
	/// </summary>
	[SerializeField]
	private float					_sfxVCAVolume = 1.0f;
	/// <summary>
	/// The music vca volume.
	/// Using percentage to present.
	/// </summary>
	[SerializeField]
	private float					_musicVCAVolume = 1.0f;

	[SerializeField]
	private string					_defaultLoopSound = string.Empty;
	[SerializeField]
	private FMODEventPair[]			_eventPairs = new FMODEventPair[0];
	[SerializeField]
	private GenericUserInterfaceFMODParams _genericUserInterfaceFMODParams = 
		new GenericUserInterfaceFMODParams();
	[SerializeField]
	private CoreCombatFMODParams	_coreCombatFMODParams = 
		new CoreCombatFMODParams();
	[SerializeField]
	private RunnerFMODParams		_runnerParams = 
		new RunnerFMODParams();
	[SerializeField]
	private FirstBossFightFMODParams _firstBossFightParams = 
		new FirstBossFightFMODParams();
	[SerializeField]
	private SecondBossFightFMODParams _secondBossFightParams = 
		new SecondBossFightFMODParams();
	[SerializeField]
	private ThirdBossFightFMODParams _thirdBossFightParams = 
		new ThirdBossFightFMODParams();
	[SerializeField]
	private ChallengeBoardFMODParams _challengeBoardFMODParams = 
		new ChallengeBoardFMODParams();
	[SerializeField]
	private CustomBackgroundDescStringPair[] _sceneAmbiancePairs = 
		new CustomBackgroundDescStringPair[0];

	
	/// <summary>
	/// Gets the 'terminated' path of an event by name.
	/// </summary>
	/// <returns>
	/// The event.
	/// </returns>
	/// <param name="name">Name.</param>
	public string GetEvent(string name)
	{
		// Linear search by exact, ordinal-culture CompareTo on Name, returning the first match or
		// null. A null Name in an entry throws.
		for (int i = this._eventPairs.Length, j = 0; j < i; j++) 
		{
			if(this._eventPairs [j].Name.CompareTo (name) == 0)
				return this._eventPairs [j].Content;
		}

		return null;
	}


	/// <summary>
	/// Throws if sceneID is null or the array is null, because neither is checked.
	/// </summary>
	public bool HasSceneAmbianceEvent(string sceneID)
	{
		// Not check the struct is null, replaced by file version update guarder.
		foreach (CustomBackgroundDescStringPair pair in this._sceneAmbiancePairs) 
		{
			if(sceneID.CompareTo (pair.Content.ID) == 0)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Gets the scene ambiance event by scene ID.
	/// If can't match the id, return null.
	/// </summary>
	/// <returns>The scene ambiance event.</returns>
	/// <param name="sceneID">Scene I.</param>
	public string GetSceneAmbianceEvent(string sceneID)
	{
		foreach (CustomBackgroundDescStringPair pair in this._sceneAmbiancePairs) 
		{
			if(sceneID.CompareTo (pair.Content.ID) == 0)
				return pair.Name;
		}
		
		Debug.Log (this.name + " GetSceneAmbianceEvent: Can't find " + sceneID);

		return null;
	}

	
	public float SfxVCAVolume { get { return this._sfxVCAVolume; } }


	public float MusicVCAVolume { get { return this._musicVCAVolume; } }


	public string DefaultLoopSound { get { return this._defaultLoopSound; } }


	/// <summary>
	/// The setter swaps the whole array; getters return the live arrays, so changes made through
	/// them alter the asset itself.
	/// </summary>
	public FMODEventPair[] EventPairs
	{
		get { return this._eventPairs; }
		set { this._eventPairs = value; }
	}


	public RunnerFMODParams RunnerParams
	{
		get { return this._runnerParams; }
		set { this._runnerParams = value; }
	}


	public FMODConditionDefine[] FmodConditionDefine
	{
		get { return this._fmodConditionDefine; }
		set { this._fmodConditionDefine = value; }
	}


	public GenericUserInterfaceFMODParams GenericUserInterfaceFMODParams
	{
		get { return this._genericUserInterfaceFMODParams; }
		set { this._genericUserInterfaceFMODParams = value; }
	}


	public CoreCombatFMODParams CoreCombatFMODParams
	{
		get { return this._coreCombatFMODParams; }
		set { this._coreCombatFMODParams = value; }
	}


	public FirstBossFightFMODParams FirstBossFightParams
	{
		get { return this._firstBossFightParams; }
		set { this._firstBossFightParams = value; }
	}


	public SecondBossFightFMODParams SecondBossFightParams
	{
		get { return this._secondBossFightParams; }
		set { this._secondBossFightParams = value; }
	}


	public ThirdBossFightFMODParams ThirdBossFightParams
	{
		get { return this._thirdBossFightParams; }
		set { this._thirdBossFightParams = value; }
	}


	public ChallengeBoardFMODParams ChallengeBoardFMODParams
	{
		get { return this._challengeBoardFMODParams; }
		set { this._challengeBoardFMODParams = value; }
	}


	public CustomBackgroundDescStringPair[] SceneAmbiancePairs
	{
		get { return this._sceneAmbiancePairs; }
		set { this._sceneAmbiancePairs = value; }
	}
}
