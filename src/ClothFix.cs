using UnityEngine;

public class ClothFix : MonoBehaviour {
	Cloth cloth;

	void Awake()
	{
		cloth = this.GetComponent<Cloth>();
	}

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Toggling the Cloth off then on makes it start again from the current pose, so cloth does not
	/// snap from where it was when disabled.
	/// </summary>
	void OnEnable()
	{
		if (cloth == null)
			return;

		cloth.enabled = false;
		cloth.enabled = true;
	}

	void OnDisable()
	{
		if (cloth == null)
			return;
		
		cloth.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
