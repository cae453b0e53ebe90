/*
 * Holds named character part sets as a ScriptableObject, each set giving an animator controller
 * and head and body mesh-material pairs, together with the paths from the character root to the
 * animator, head and body. A set is found by a linear name search. The nested serializable types
 * expose read-only accessors, so their values come only from serialized data.
 */
using UnityEngine;
using Ellerel.Parameter.CustomStructure;

public class CharacterModelDescription : ScriptableObject {
	[SerializeField]
	PartsRelativePaths _relativePathDefines;
	[SerializeField]
	NamePartsPair[] _pairDefines;

	/// <summary>
	/// Returns the parts of the first pair whose name compares equal, or null when no pair matches.
	/// </summary>
	public PartsDetail GetPartsDetailByName(string setName) {
		foreach (NamePartsPair finder in _pairDefines) {
			if (finder.SetName.CompareTo(setName) == 0) {
				return finder.PartsDetail;
			}
		}
		return null;
	}

	public PartsRelativePaths RelativePathDefines {
		get {
			return _relativePathDefines;
		}
	}
}

namespace Ellerel.Parameter.CustomStructure {
	[System.Serializable]
	public class PartsRelativePaths {
		[Header("It should be the relative paths to the root(character)")]
		[SerializeField]
		string _animatorRPath;
		[SerializeField]
		string _headRPath;
		[SerializeField]
		string _bodyRPath;

		public string HeadRPath {
			get {
				return _headRPath;
			}
		}

		public string BodyRPath {
			get {
				return _bodyRPath;
			}
		}

		public string AnimatorRPath {
			get {
				return _animatorRPath;
			}
		}
	}

	[System.Serializable]
	public class NamePartsPair {
		[SerializeField]
		string _setName;
		[SerializeField]
		PartsDetail _partsDetail;

		public string SetName {
			get {
				return _setName;
			}
		}

		public PartsDetail PartsDetail {
			get {
				return _partsDetail;
			}
		}
	}

	[System.Serializable]
	public class PartsDetail {
		[SerializeField]
		RuntimeAnimatorController _animatorController;
		[SerializeField]
		MeshMaterialPair _headMeshMaterial;
		[SerializeField]
		MeshMaterialPair _bodyMeshMaterial;

		public MeshMaterialPair HeadMeshMaterial {
			get {
				return _headMeshMaterial;
			}
		}

		public MeshMaterialPair BodyMeshMaterial {
			get {
				return _bodyMeshMaterial;
			}
		}
		
		public RuntimeAnimatorController AnimatorController {
			get {
				return _animatorController;
			}
		}
	}

	[System.Serializable]
	public class MeshMaterialPair {
		[SerializeField]
		Mesh _mesh;
		[SerializeField]
		Material _material;
		
		public Mesh Mesh {
			get {
				return _mesh;
			}
		}
		
		public Material Material {
			get {
				return _material;
			}
		}
	}
}
