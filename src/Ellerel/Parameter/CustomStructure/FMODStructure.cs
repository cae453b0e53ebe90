namespace Ellerel.Parameter.CustomStructure
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Binds one FMOD event to a list of parameter conditions.
	/// </summary>
	[Serializable]
	public class FMODConditionDefine
	{	
		[SerializeField]
		private string					_fmodEvent;
		[SerializeField]
		private FMODConditionStructure[] _defines;


		public FMODConditionDefine()
		{
			// Nothing to do.
		}


		public string FmodEvent { get { return this._fmodEvent; } }


		public FMODConditionStructure[] Defines 
		{ get { return this._defines; } }
	}


	/// <summary>
	/// One parameter name and value, with a condition type for comparing them.
	/// </summary>
	[Serializable]
	public class FMODConditionStructure
	{
		[SerializeField]
		private string					_paramName;
		[SerializeField]
		private float					_paramValue;
		[SerializeField]
		private eFMODParamCondition		_conditionType;


		public FMODConditionStructure()
		{

		}


		public string ParamName { get { return this._paramName; } }


		public float ParamValue { get { return this._paramValue; } }


		public eFMODParamCondition ConditionType 
		{ get { return this._conditionType; } }
	}


	/// <summary>
	/// A name-to-content pair that GetEvent searches by Name.
	/// </summary>
	[Serializable]
	public class FMODEventPair
	{
		[SerializeField]
		private string _name;
		[SerializeField]
		private string _content;
		
		
		public FMODEventPair()
		{}
		
		
		public string Name
		{
			get { return this._name; }
			set { this._name = value; }
		}
		
		
		public string Content
		{
			get { return this._content; }
			set { this._content = value; }
		}
	}
}
