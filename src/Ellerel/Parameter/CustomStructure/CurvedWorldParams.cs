/*
 * Groups one CurvedWorldParam per boss phase, plus one shared by universe runner stages and one
 * shared by universe fighter stages. Callers pick a bend setting by property, and each setting is
 * only readable from code.
 */
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
	[System.Serializable]
	public class CurvedWorldParams
	{
		/// <summary>
		/// Boss 01 has two phases and bosses 02 and 03 have three each, which gives eight boss
		/// entries.
		/// </summary>
		public CurvedWorldParam Boss01Phase01 => _boss01Phase01;
		public CurvedWorldParam Boss01Phase02 => _boss01Phase02;
		public CurvedWorldParam Boss02Phase01 => _boss02Phase01;
		public CurvedWorldParam Boss02Phase02 => _boss02Phase02;
		public CurvedWorldParam Boss02Phase03 => _boss02Phase03;
		public CurvedWorldParam Boss03Phase01 => _boss03Phase01;
		public CurvedWorldParam Boss03Phase02 => _boss03Phase02;
		public CurvedWorldParam Boss03Phase03 => _boss03Phase03;
		public CurvedWorldParam UniverseRunnerStages => _universeRunnerStages;
		public CurvedWorldParam UniverseFighterStages => _universeFighterStages;

		/// <summary>
		/// Unity creates an instance for each serializable class field, so each entry carries its
		/// own independent bend values in the inspector.
		/// </summary>
		[SerializeField] private CurvedWorldParam _boss01Phase01;
		[SerializeField] private CurvedWorldParam _boss01Phase02;
		[SerializeField] private CurvedWorldParam _boss02Phase01;
		[SerializeField] private CurvedWorldParam _boss02Phase02;
		[SerializeField] private CurvedWorldParam _boss02Phase03;
		[SerializeField] private CurvedWorldParam _boss03Phase01;
		[SerializeField] private CurvedWorldParam _boss03Phase02;
		[SerializeField] private CurvedWorldParam _boss03Phase03;
		[SerializeField] private CurvedWorldParam _universeRunnerStages;
		[SerializeField] private CurvedWorldParam _universeFighterStages;
	}
}
