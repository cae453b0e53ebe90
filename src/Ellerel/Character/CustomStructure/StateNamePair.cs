namespace Ellerel.Character.CustomStructure
{
	using System;
	using UnityEngine;

	[Serializable]
	public class StateNamePair 
	{
		[SerializeField]
		private string	name;
		[SerializeField]
		private string	fullType;


		public StateNamePair()
		{ }


		/// <summary>
		/// Copies both strings into a new pair, so changing the clone leaves this one as it was.
		/// </summary>
		public StateNamePair Clone()
		{
			return new StateNamePair {	Name = this.Name,
										FullType = this.FullType };
		}


		public string Name
		{ 
			get { return this.name; }
			set { this.name = value; }
		}


		public string FullType
		{ 
			get { return this.fullType; }
			set { this.fullType = value; }
		}
	}
}
