/*
 * Shows a gamepad-driven fake cursor as a single instance under a screen-space Canvas. Get builds
 * it on first use: it picks a Canvas that is not in WorldSpace mode, instantiates the prefab
 * loaded from Resources at PREFAB_PATH under that Canvas, caches the Canvas and hides the cursor.
 * Activate and Deactivate show or hide the GameObject of the first child Image, which they look up
 * lazily. OnDestroy clears the static instance, so the next Get builds a new cursor.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 按下 Gamepad 移動的 UI 按鈕的指標
/// </summary>
public class ControllerCursorResourceInstnace : MonoBehaviour
{
    private static readonly string PREFAB_PATH = "Controller/FakeCursor";

    private static ControllerCursorResourceInstnace ms_Instance;

    private Canvas _usingCanvas;
    private Image _cursorImage;

    private void Awake()
    {
        // The first instance to wake registers itself and returns at once. Any other instance
        // removes only this component and leaves its GameObject in place.
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
        if (ms_Instance == this)
        {
            return;
        }

        if (ms_Instance != this)
        {
            Destroy(this);
            return;
        }

        Initial();
        Deactivate();
    }

    private void Initial()
    {
        transform.localScale = Vector3.one;
        _cursorImage = GetComponentInChildren<Image>();
    }

    private void OnDestroy()
    {
        ms_Instance = null;
    }

    public void Activate()
    {
        if (_cursorImage == null)
        {
            Initial();
        }
        if (_cursorImage == null)
        {
            // Returns silently when no child Image exists, so calling this on an object without
            // one does nothing.
            return;
        }
        _cursorImage.gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        if (_cursorImage == null)
        {
            Initial();
        }
        if (_cursorImage == null)
        {
            return;
        }
        _cursorImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// 使用的畫面
    /// </summary>
    public Canvas UsingCanvas
    {
        get
        {
            if(_usingCanvas == null)
            {
                _usingCanvas = GetComponentInParent<Canvas>();
            }
            return _usingCanvas;
        }
    }

    public static ControllerCursorResourceInstnace Get()
    {
        if(ms_Instance == null)
        {
            // FindObjectsOfType returns only active canvases. The first non-WorldSpace canvas in
            // that order is used, and Get returns null when there is none.
            Canvas[] canvases = FindObjectsOfType<Canvas>();
            Canvas canvas = null;
            foreach (var item in canvases)
            {
                /// 排除場景 Camera 的 Canvas
                if(item.renderMode == RenderMode.WorldSpace)
                {
                    continue;
                }
                canvas = item;
                break;
            }
            if(canvas == null)
            {
                return null;
            }

            var prefab = Resources.Load<GameObject>(PREFAB_PATH);
            var go = Instantiate(prefab);
            go.transform.SetParent(canvas.transform);
            ms_Instance = go.GetComponent<ControllerCursorResourceInstnace>();
            ms_Instance.Initial();
            ms_Instance._usingCanvas = canvas;
            ms_Instance.Deactivate();
        }
        return ms_Instance;
    }
}
