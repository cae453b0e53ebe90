/*
 * Sets up a map citizen's look from outside: a random colour preset applied to all its materials
 * and a blend-tree value fed to its animator.
 */
using UnityEngine;

public class MapCitizenCtrl : MonoBehaviour
{
    [SerializeField]
    Animator _animator;
    [SerializeField]
    Renderer _citizenRenderer;
    float _blendParameter;

	// Use this for initialization
	void Awake ()
    {
    }
	
    // Use this for initialization
	void Start ()
    {
    }

	public void InitCitizenColor()
	{
        //规范：
        //由phase7ManagerXXX管理颜色,所以此处方法为public
        ColorTwoValueAtttribute preset = RandomCitizenColorsDescription.Get().GetRandomPreset();
        // When no preset comes back, the materials keep their current colours.
        if (preset != null)
        {
            _citizenRenderer.materials.ForEach((m) =>
            {
                RandomCitizenColorsDescription.Get().SetCitizenMaterial(m, preset);
            });
        }
	}

    public void InitCitizenAnimation(float _blendIdx)
    {
        //规范：
        //由phase7ManagerXXX管理row id,所以此处方法为public
		_blendParameter = _blendIdx;
        SetBlendTreeType();
    }

	public void CitizenChange(float _blendIdx)
	{
		//规范：
		//由phase7ManagerXXX管理row id,所以此处方法为public
		_blendParameter = _blendIdx;
		SetBlendTreeType();
	}

	/// <summary>
	/// Skipped while the object is inactive in the hierarchy or the animator is not initialised. In
	/// that case the value stays stored and is applied only by a later call to either public
	/// method.
	/// </summary>
	private void SetBlendTreeType()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (_animator.isInitialized)
        {
            _animator.SetFloat(HashIDs.GenericFloatType, _blendParameter); // This will affect blend tree parameter
        }
    }

    void Update()
    {
    }
}
