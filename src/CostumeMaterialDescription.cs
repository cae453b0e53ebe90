/*
 * Loads the costume material asset from Resources on the first Get and caches it until Destroy
 * clears the cache, after which the next Get loads it again. Lookup is a linear scan by material
 * name.
 */
using UnityEngine;

public class CostumeMaterialDescription : ScriptableObject {
	public static readonly string DESC_PATH = "Descriptions/CostumeMaterialDescription";
	private static CostumeMaterialDescription ms_Instance;

	[Header("Costume Material setting")]
	[SerializeField]
	public Material[] _costumeMaterialData;

	public void Initial() {

	}

	public void Destroy() {
		ms_Instance = null;
	}

	/// <summary>
	/// Returns the first material whose name compares equal, or null when none matches.
	/// </summary>
	public Material GetCostumeMaterial(string name) {
		foreach (Material finder in _costumeMaterialData) {
			if (finder.name.CompareTo(name) == 0) {
				return finder;
			}
		}
		return null;
	}

	public static CostumeMaterialDescription Get() {
		if (ms_Instance == null) {
			ms_Instance = Resources.Load<CostumeMaterialDescription>(DESC_PATH);
		}
		return ms_Instance;
	}
}
