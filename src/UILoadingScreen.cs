/*
 * Lazily builds one loading screen. Get loads a canvas prefab from Resources, instantiates it and
 * takes its UILoadingScreen component. Initial then instantiates the loading page prefab,
 * activates it, starts its music and nests it under this object. OnDestroy clears the singleton,
 * so the next Get builds a fresh screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UILoadingScreen : MonoBehaviour
{
    static readonly string PREFAB_PATH = "Prefab/LoadingScreenCanvas";
    static UILoadingScreen ms_Instance = null;
    [SerializeField]
    private GameObject _loadingPagePrefab;
    private GameObject _goLoadingPage; 

    static public UILoadingScreen Get()
    {
        // create if not exsiting
        if (ms_Instance == null)
        {
            var obj = Resources.Load<GameObject>(PREFAB_PATH);
            var _ = GameObject.Instantiate(obj) as GameObject;
            ms_Instance = _.GetComponent<UILoadingScreen>();
            ms_Instance.Initial();
        }
        return ms_Instance;
    }

    private void Initial()
    {
        _goLoadingPage = GameObject.Instantiate(_loadingPagePrefab);
        var loadingPage = _goLoadingPage.GetComponent<UILoadingPage>();
        loadingPage.Active();
        loadingPage.PlayYellowLoadingBGM();
        //init
        RectTransform canvasRT = _goLoadingPage.transform as RectTransform;
        // SetParent keeps the world position here, so the position, size and scale set just below
        // define the final layout.
        canvasRT.SetParent(this.transform);
        canvasRT.anchoredPosition = Vector2.zero;
        canvasRT.sizeDelta = Vector2.zero;
        canvasRT.localScale = Vector3.one;
    }

    public void Show()
    {

    }

    void OnDestroy()
    {
        ms_Instance = null;
        _goLoadingPage = null;
    }
}
