using UnityEngine;

/// <summary>
/// Asset that hands out scene objects, skybox materials and loop music in rotation, each list with
/// its own index.
/// </summary>
public class RuntimeReplacedObjects : ScriptableObject
{
	private const string DESC_PATH = "Descriptions/RuntimeReplacedObjects";

	private static RuntimeReplacedObjects	ms_Instance;

	[SerializeField]
	private GameObject[]	_backgroundSceneObjects;
	[SerializeField]
	private Material[]		_skyboxMaterials;
	[SerializeField]
	private AudioClip[]		_loopMusics;

	/// <summary>
	/// The indices are not serialized and start at 0, so the first Next call returns element 1, or
	/// element 0 when the list holds one item.
	/// </summary>
	private int				_bgSceneObjectIndex;
	private int				_skyboxMaterialIndex;
	private int 			_loopMusicsIndex;

	public RuntimeReplacedObjects()
	{

	}


	public GameObject GetNextSceneObject()
	{
		this._bgSceneObjectIndex++;
		this._bgSceneObjectIndex = 
				this._bgSceneObjectIndex >= this._backgroundSceneObjects.Length ? 
				0 : this._bgSceneObjectIndex;

		// An empty array throws here, because the index is reset to 0 and still read.
		return this._backgroundSceneObjects[this._bgSceneObjectIndex];
	}

	
	public Material GetNextSkyboxMaterial()
	{
		this._skyboxMaterialIndex++;
		this._skyboxMaterialIndex = 
				this._skyboxMaterialIndex >= this._skyboxMaterials.Length ? 
				0 : this._skyboxMaterialIndex;

		return this._skyboxMaterials[this._skyboxMaterialIndex];
	}


	public AudioClip GetNextLoopMusic()
	{
		this._loopMusicsIndex++;
		this._loopMusicsIndex = this._loopMusicsIndex >= this._loopMusics.Length ? 
								0 : this._loopMusicsIndex;

		return this._loopMusics[this._loopMusicsIndex];
	}


	public GameObject[] GetAllSceneObjects()
	{
		return this._backgroundSceneObjects;
	}


	public static RuntimeReplacedObjects Get()
	{
		if(ms_Instance == null)
		{
			// Loads once from Resources; a missing asset returns null and is tried again on the
			// next Get.
			ms_Instance = Resources.Load<RuntimeReplacedObjects>(DESC_PATH);
		}
		return ms_Instance;
	}	
}
