/*
 * Holds bend sizes and biases on the X and Z axes for a curved-world effect, set through Unity
 * serialization and read-only from code; each one defaults to zero.
 */
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
	[System.Serializable]
	public class CurvedWorldParam
	{
		public float XAxisBendSize => _xAxisBendSize;
		public float XBias => _xBias;
		public float ZAxisBendSize => _zAxisBendSize;
		public float ZBias => _zBias;

		[SerializeField] private float _xAxisBendSize;
		[SerializeField] private float _xBias;
		[SerializeField] private float _zAxisBendSize;
		[SerializeField] private float _zBias;
	}
}
