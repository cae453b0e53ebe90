/*
 * Blends the rendered camera image through a material built from a hidden shader, passing it an
 * alpha value each frame; if no shader is found, the image is copied through unchanged. Start
 * looks up the shader and turns the component off on systems without image effect support. Because
 * of ExecuteInEditMode, the blend also runs in the editor.
 */
using UnityEngine;
using DG.Tweening;


[ExecuteInEditMode]
public class BlackBlockerImageEffect : MonoBehaviour {

	[SerializeField]
	private Shader _curShader;

	[SerializeField]
	private Material _curMaterial;

	[Range(0.0f, 1.0f)]
	[Tooltip("Alpha value")]
	[SerializeField]
	private float _alpha = 1.0f;
	public float Alpha{get{ return _alpha;}}

	//Called when start
    void Start(){

		// Shader.Find returns null when no shader has this name, and OnRenderImage then falls back
		// to a plain copy.
		_curShader = Shader.Find("Hidden/Custom/Effect/CameraBackgroundAlpha");
        
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
    }

    void OnDestroy (){

        if(_curMaterial)
            DestroyImmediate(_curMaterial);
    }

    private Material material
    {
        get
        {
            if (_curMaterial == null)
            {
                // Built on first use from _curShader. HideAndDontSave keeps it out of the scene
                // and out of saved data, so OnDestroy releases it itself.
                _curMaterial = new Material(_curShader);
                _curMaterial.hideFlags = HideFlags.HideAndDontSave;
            }

            return _curMaterial;
        }
    }

    void OnRenderImage(RenderTexture sourceTexture,RenderTexture destTexture)
    {
        if (_curShader != null)
        {
          	
			// The alpha is sent on every render, so a value from SetAlpha shows on the next frame.
			material.SetFloat("_Alpha",_alpha);

            Graphics.Blit(sourceTexture,destTexture,material);
        }

        else
        {
            Graphics.Blit(sourceTexture, destTexture);
        }
            
    }

    
    void Update () {


    }//END: Update

	/// <summary>
	/// Values outside 0 to 1 are stored as given; the Range attribute only limits the inspector
	/// slider.
	/// </summary>
	public void SetAlpha(float alpha){
	
		_alpha = alpha;
	}//END: SetAlpha
}
