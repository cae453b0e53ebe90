using Lean;
using UnityEngine;

/// <summary>
/// The game's UI root: its canvases and the touch feedback drawn over them.
/// - MainCanvas holds the menus and HUD, ScreenSpaceCanvas the interactive (TIA) widgets, and
///   EffectCanvas the feedback effects (its camera is switched for the black-blocker effect).
/// - Input effects: a tap echo where the player taps. TIA input effects: the feedback group of the
///   TIA widgets. TIA swipe effect: a trail that follows a dragging finger.
/// - UI input can be blocked (DiableUIInput) while a TIA pattern or tutorial step must not be
///   interrupted by a button.
/// </summary>
public class HamsterdamUGUIManager : MonoBehaviour
{
	private static HamsterdamUGUIManager ms_Instance;

	[SerializeField] private Canvas _mainCanvas;
	[SerializeField] private Canvas _screenSpaceCanvas;
	[SerializeField] private Canvas _effectCanvas;

	[SerializeField] private GameObject _tapEchoEffectPrefab;
	[SerializeField] private float _tapEchoLifetime = 0.5f;
	[SerializeField] private GameObject _tiaInputEffectRoot;
	[SerializeField] private RectTransform _swipeTrail;

	private bool _inputEffectsEnabled;
	private bool _tiaInputEffectsEnabled;
	private bool _tiaSwipeEffectEnabled;

	public Canvas MainCanvas { get { return _mainCanvas; } }
	public Canvas ScreenSpaceCanvas { get { return _screenSpaceCanvas; } }
	public Canvas EffectCanvas { get { return _effectCanvas; } }

	/// <summary>
	/// The manager of the scene; a scene without one gets a new one with plain canvases.
	/// </summary>
	public static HamsterdamUGUIManager Get()
	{
		if (ms_Instance == null)
		{
			ms_Instance = FindObjectOfType<HamsterdamUGUIManager>();
			if (ms_Instance == null)
			{
				ms_Instance = new GameObject("HamsterdamUGUIManager").AddComponent<HamsterdamUGUIManager>();
			}
		}
		return ms_Instance;
	}

	private void Awake()
	{
		if (ms_Instance == null)
		{
			ms_Instance = this;
		}
		if (_mainCanvas == null)
		{
			_mainCanvas = CreateCanvas("MainCanvas");
		}
		if (_screenSpaceCanvas == null)
		{
			_screenSpaceCanvas = CreateCanvas("ScreenSpaceCanvas");
		}
		if (_effectCanvas == null)
		{
			_effectCanvas = CreateCanvas("EffectCanvas");
		}
		SetTIAInputEffectVisible(false);
		HideSwipeTrail();
	}

	private Canvas CreateCanvas(string canvasName)
	{
		GameObject go = new GameObject(canvasName);
		go.transform.SetParent(transform, false);
		Canvas canvas = go.AddComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		return canvas;
	}

	private void OnEnable()
	{
		LeanTouch.OnFingerTap += OnFingerTap;
		LeanTouch.OnFingerDrag += OnFingerDrag;
		LeanTouch.OnFingerUp += OnFingerUp;
	}

	private void OnDisable()
	{
		LeanTouch.OnFingerTap -= OnFingerTap;
		LeanTouch.OnFingerDrag -= OnFingerDrag;
		LeanTouch.OnFingerUp -= OnFingerUp;
	}

	private void OnDestroy()
	{
		if (ms_Instance == this)
		{
			ms_Instance = null;
		}
	}

	#region Input effects

	public void EnableInputEffects()
	{
		_inputEffectsEnabled = true;
	}

	public void DisableInputEffects()
	{
		_inputEffectsEnabled = false;
	}

	public void EnableTIAInputEffects()
	{
		_tiaInputEffectsEnabled = true;
		SetTIAInputEffectVisible(true);
	}

	public void DisableTIAInputEffects()
	{
		_tiaInputEffectsEnabled = false;
		SetTIAInputEffectVisible(false);
	}

	public void EnableTIASwipeEffect()
	{
		_tiaSwipeEffectEnabled = true;
	}

	public void DisableTIASwipeEffect()
	{
		_tiaSwipeEffectEnabled = false;
		HideSwipeTrail();
	}

	/// <summary>
	/// Hides the swipe trail now; the effect stays enabled for the next drag.
	/// </summary>
	public void DisableSwipeEffect()
	{
		HideSwipeTrail();
	}

	private void SetTIAInputEffectVisible(bool visible)
	{
		if (_tiaInputEffectRoot != null)
		{
			_tiaInputEffectRoot.SetActive(visible);
		}
	}

	private void HideSwipeTrail()
	{
		if (_swipeTrail != null)
		{
			_swipeTrail.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A tap echo at position (screen space) on the effect canvas; it removes itself after its
	/// lifetime.
	/// </summary>
	public void PlayTapEchoEffect(Vector3 position)
	{
		if (_tapEchoEffectPrefab == null)
		{
			return;
		}
		Transform parent = _effectCanvas != null ? _effectCanvas.transform : transform;
		GameObject echo = Instantiate(_tapEchoEffectPrefab, parent);
		echo.transform.position = position;
		echo.SetActive(true);
		Destroy(echo, _tapEchoLifetime);
	}

	private void OnFingerTap(LeanFinger finger)
	{
		if (_inputEffectsEnabled || _tiaInputEffectsEnabled)
		{
			PlayTapEchoEffect(finger.ScreenPosition);
		}
	}

	private void OnFingerDrag(LeanFinger finger)
	{
		if (!_tiaSwipeEffectEnabled || _swipeTrail == null)
		{
			return;
		}
		_swipeTrail.position = finger.ScreenPosition;
		_swipeTrail.gameObject.SetActive(true);
	}

	private void OnFingerUp(LeanFinger finger)
	{
		HideSwipeTrail();
	}

	/// <summary>
	/// Shows the swipe trail, at the finger when one is given (the tutorial hand's swipe has none).
	/// </summary>
	internal void ShowSwipeEffect(LeanFinger finger)
	{
		if (_swipeTrail == null)
		{
			return;
		}
		if (finger != null)
		{
			_swipeTrail.position = finger.ScreenPosition;
		}
		_swipeTrail.gameObject.SetActive(true);
	}

	#endregion

	#region UI input

	public void EnableUIInput()
	{
		SetUIInput(true);
	}

	/// <summary>
	/// Buttons on the main canvas stop receiving clicks until EnableUIInput. The widgets on the
	/// screen-space canvas stay playable.
	/// </summary>
	public void DiableUIInput()
	{
		SetUIInput(false);
	}

	private void SetUIInput(bool enabled)
	{
		if (_mainCanvas == null)
		{
			return;
		}
		CanvasGroup group = _mainCanvas.GetComponent<CanvasGroup>();
		if (group == null)
		{
			group = _mainCanvas.gameObject.AddComponent<CanvasGroup>();
		}
		group.interactable = enabled;
		group.blocksRaycasts = enabled;
	}

	#endregion
}
