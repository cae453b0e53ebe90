/*
 * Darkens the view by fading a quad's "_Alpha" shader value while a second camera copies the main
 * camera's position, rotation and field of view each frame. Get finds or creates the single
 * instance. Initial must run before any fade because it caches the camera, the material and a
 * placeholder tween. FadeIn activates the root, parents the quad in front of the main camera and
 * tweens alpha up. FadeOut tweens alpha to 0, then deactivates and reparents the quad under this
 * object. Both fades share one tween field, so starting a fade kills the one already running.
 */
using DG.Tweening;
using UnityEngine;

public class BlackBlockerEffect : MonoBehaviour
{
    private static readonly string PREFAB_PATH = "Prefab/BlackBlockerEffect";
    private static BlackBlockerEffect ms_Instance;

    [SerializeField]
    private GameObject _root;
    [SerializeField]
    private Camera _cloneCamera;
    public Camera CloneCamera { get { return _cloneCamera; } }

    [SerializeField]
    private BlackBlockerImageEffect _blockEffect;
    [SerializeField]
    private GameObject _quadBlocker;

    private Material _quadMaterial;
    private Camera _mainCamera;

    private Tween _tween;
    private int _alphaProp;

    private void Awake()
    {
        // A second copy destroys only itself, meaning the component and not its GameObject, so the
        // instance that registered first stays in place.
        if( ms_Instance != null && ms_Instance != this )
        {
            Destroy( this );
            return;
        }
        ms_Instance = this;
    }

    public void Initial()
    {
        _mainCamera = Camera.main;
        // Gives FadeIn and FadeOut a non-null tween to Kill on their first call.
        _tween = EllerelExtensions.CreateDummyTween();

        var quadRenderer = _quadBlocker.GetComponent<Renderer>();
        // Renderer.material returns this renderer's own material instance, so alpha changes made
        // here don't alter the shared material asset.
        _quadMaterial = quadRenderer.material;

        _alphaProp = Shader.PropertyToID( "_Alpha" );
        Deactive();
    }

    private void OnDestroy()
    {
        if( _mainCamera != null )
        {
            _mainCamera = null;
        }
        ms_Instance = null;
    }

    void LateUpdate()
    {
        // Nothing is copied until Initial or SetCamera has supplied a main camera.
        if( _root == null || _mainCamera == null )
        {
            return;
        }

        _cloneCamera.fieldOfView = _mainCamera.fieldOfView;
        _cloneCamera.transform.rotation = _mainCamera.transform.rotation;
        _cloneCamera.transform.position = _mainCamera.transform.position;
    }

    public void Activate()
    {
        if( _root == null ){ return; }
        _root.SetActive( true );
        _quadBlocker.SetActive( true );

        this.BlockerSetParentProcess();
    }

    public void Deactive()
    {
        if( _root == null ){ return; }
        _root.SetActive( false );
        _quadBlocker.SetActive( false );

        _quadBlocker.transform.SetParent( this.transform );
    }

    public void SetCamera( Camera camera )
    {
        _mainCamera = camera;
    }

    public void SetVisible( GameObject go )
    {
        // Adds the object's layer bit to the mask; for example, layer 8 ORs in 256. Nothing in
        // this class ever removes a layer.
        _cloneCamera.cullingMask |= 1 << go.layer;
    }

    public void SetAlpha( float alpha )
    {
        if( _root == null ){ return; }
        alpha = Mathf.Clamp01( alpha );
        _quadMaterial.SetFloat( _alphaProp, alpha );
    }

    public void FadeIn( float targetAipha, float duration )
    {
        if( _root == null ){ return; }

        this.Activate();

        // The fade starts from the material's current alpha, so a fade begun partway through
        // another one continues from where that one stopped.
        var alpha = _quadMaterial.GetFloat( _alphaProp );

        // Killing without completing stops a pending FadeOut from running its Deactive callback
        // once this fade has started.
        _tween.Kill();
        _tween = DOTween.To( ()=> alpha, value => alpha = value, targetAipha, duration ).OnUpdate( ()=> this.SetAlpha( alpha ) )
        .OnComplete( ()=> this.SetAlpha( targetAipha ) );
    }

    public void FadeOut( float duration = 0.2f )
    {
        if( _root == null ){ return; }

        var alpha = _quadMaterial.GetFloat( _alphaProp );

        _tween.Kill();
        _tween = DOTween.To( ()=> alpha, value => alpha = value, 0f, duration ).OnUpdate( ()=> this.SetAlpha( alpha ) )
        .OnComplete( ()=>
        {
            this.Deactive();
        } );
    }

    private void BlockerSetParentProcess()
    {
        var trans = _quadBlocker.transform;
        trans.SetParent( _mainCamera.transform );
        trans.localScale = Vector3.one;
        trans.localRotation = Quaternion.identity;
        trans.localPosition = Vector3.zero;
        // The final placement sits just past the near clip plane: with a near plane of 0.3 the
        // quad ends at local z 0.4, scaled 5 to cover the view.
        trans.localPosition = new Vector3( 0, 0, _mainCamera.nearClipPlane + 0.1f );
        trans.localScale = new Vector3( 5, 5, 5 );
    }
    /// <summary>
    /// Checks the cached static first, then any instance in the scene, then instantiates the
    /// Resources prefab. Initial is not called here.
    /// </summary>
    public static BlackBlockerEffect Get()
    {
        if( ms_Instance == null )
        {
            ms_Instance = FindObjectOfType<BlackBlockerEffect>();
        }
        if( ms_Instance == null )
        {
            var prefabAsset = Resources.Load<GameObject>( PREFAB_PATH );
            var go = GameObject.Instantiate( prefabAsset );
            ms_Instance = go.GetComponent<BlackBlockerEffect>();
        }
        return ms_Instance;


    }
}
